/*
 * Holds a map ID, a scene name and an enabled flag, each assigned directly by its one constructor.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class EliteBossMapData
{
    public MapID MapID;
    public string AddSceneName;
    public bool MapEnabled = false;

    public EliteBossMapData(MapID id, string sceneName, bool enabled)
    {
        MapID = id;
        AddSceneName = sceneName;
        MapEnabled = enabled;
    }
}
