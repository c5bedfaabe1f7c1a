/*
 * Resolves a texture asset name to its asset-bundle path, using a serialized list of bundle paths
 * that is indexed by asset name on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetNameToAssetBundleMapper : MonoBehaviour
{
    [AssetBundlePath(typeof(Texture))]
    public string[] m_textureAssets;

    private Dictionary<string, string> m_textureAssetsDic;

    public bool GetAssetPath(string findAssetName, out string assetPath)
    {
        // The dictionary is built once, so later edits to m_textureAssets are not seen.
        // Dictionary.Add throws if two entries resolve to the same asset name.
        if (m_textureAssetsDic == null)
        {
            m_textureAssetsDic = new Dictionary<string, string>();
            for (int i = 0; i < m_textureAssets.Length; i++)
            {
                assetPath = AssetBundleUtil.GetAssetPathLegacy(m_textureAssets[i]);
                string assetName = AssetBundleUtil.GetAssetNameFromAssetPath(assetPath);
                m_textureAssetsDic.Add(assetName, m_textureAssets[i]);
            }
        }

        string value;
        if (m_textureAssetsDic.TryGetValue(findAssetName, out value))
        {
            // The dictionary holds the serialized entry, which is converted through
            // GetAssetPathLegacy again on every hit. A miss yields an empty path and false.
            assetPath = AssetBundleUtil.GetAssetPathLegacy(value);
            return true;
        }

        assetPath = string.Empty;
        return false;
    }

    public int AssetsTotalLength()
    {
        // The dictionary is created by GetAssetPath, so it is built here if not yet present.
        if (m_textureAssetsDic == null)
        {
            string unusedPath;
            GetAssetPath(string.Empty, out unusedPath);
        }
        return m_textureAssetsDic.Values.Count;
    }
}
