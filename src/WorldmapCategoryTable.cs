/*
 * Holds inspector-set arrays of title values and background strings for three world map display
 * types and returns the array that matches a type. Any other display type gives null, and the
 * arrays themselves are returned, so changes made by a caller affect this component.
 */
using UnityEngine;

public class WorldmapCategoryTable : MonoBehaviour
{
    [SerializeField]
    private int[] NormalMapTitleStrs1;
    [SerializeField]
    private int[] NormalMapTitleStrs2;
    [SerializeField]
    private int[] EliteMapTitleStr1;

    [SerializeField]
    private string[] NormalMapBackgroundURL1;
    [SerializeField]
    private string[] NormalMapBackgroundURL2;
    [SerializeField]
    private string[] EliteMapBackgroundURL1;

    public int[] GetMapTitleArray(WorldMapDisplayType type)
    {
        switch (type)
        {
            case WorldMapDisplayType.NormalStage1:
                return NormalMapTitleStrs1;
            case WorldMapDisplayType.NormalStage2:
                return NormalMapTitleStrs2;
            case WorldMapDisplayType.EliteStage1:
                return EliteMapTitleStr1;
        }

        return null;
    }

    public string[] GetMapBackgroundArray(WorldMapDisplayType type)
    {
        switch (type)
        {
            case WorldMapDisplayType.NormalStage1:
                return NormalMapBackgroundURL1;
            case WorldMapDisplayType.NormalStage2:
                return NormalMapBackgroundURL2;
            case WorldMapDisplayType.EliteStage1:
                return EliteMapBackgroundURL1;
        }

        return null;
    }
}
