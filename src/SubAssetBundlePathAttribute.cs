using System;
using UnityEngine;

/// <summary>
/// Like AssetBundlePathAttribute, for paths that may also name a child object of the asset
/// ("asset path|bundle name|sub name").
/// </summary>
public class SubAssetBundlePathAttribute : PropertyAttribute
{
    public readonly Type m_assetType;

    public SubAssetBundlePathAttribute(Type assetType)
    {
        m_assetType = assetType;
    }
}
