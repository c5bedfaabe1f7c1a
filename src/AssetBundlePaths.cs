using UnityEngine;

/// <summary>
/// Where bundles live on the device. RootFullPath holds the patched bundles, each with a hash file
/// beside it; TempPath holds downloads until they are checked and moved into RootFullPath. Both
/// end with '/', so a bundle name is simply appended.
/// </summary>
public static class AssetBundlePaths
{
    const string RootFolder = "/AssetBundles/";
    const string TempFolder = "/AssetBundlesTemp/";
    const string HashFileExtension = ".hash";

    public static string RootFullPath
    {
        get { return Application.persistentDataPath.Replace("\\", "/") + RootFolder; }
    }

    public static string TempPath
    {
        get { return Application.persistentDataPath.Replace("\\", "/") + TempFolder; }
    }

    /// <summary>
    /// The manifest bundle is named after the platform, and the patch server keeps each
    /// platform's bundles in a folder of the same name.
    /// </summary>
    public static string PlatformName
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return "Android";
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "iOS";
            }
            return "Standalone";
        }
    }

    /// <summary>
    /// The hash file keeps the text form of the bundle's manifest hash, e.g. "ui/title.ab" has
    /// "ui/title.ab.hash".
    /// </summary>
    public static string GetHashFilePath(string assetBundlePath)
    {
        return assetBundlePath + HashFileExtension;
    }
}
