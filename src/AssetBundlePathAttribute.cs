using System;
using UnityEngine;

/// <summary>
/// Marks a string field that holds an asset path in a bundle ("asset path|bundle name") and the
/// type of asset it names, for the inspector.
/// </summary>
public class AssetBundlePathAttribute : PropertyAttribute
{
    public readonly Type m_assetType;

    public AssetBundlePathAttribute(Type assetType)
    {
        m_assetType = assetType;
    }
}
