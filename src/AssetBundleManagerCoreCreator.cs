using UnityEngine;

/// <summary>
/// Makes the bundle manager core and starts loading the bundle manifest from the patch server
/// (Config.PatchServerURL, a folder per platform).
/// </summary>
public static class AssetBundleManagerCoreCreator
{
    /// <summary>
    /// The returned operation ends when the manifest is loaded; null when there is no patch server
    /// address to load it from.
    /// </summary>
    public static AssetBundleLoadOperation CreateCore()
    {
        var patchServerURL = Config.PatchServerURL;
        if (string.IsNullOrEmpty(patchServerURL))
        {
            Debug.LogError("[AssetBundleManagerCoreCreator] PatchServerURL is empty.");
            return null;
        }

        var platformName = AssetBundlePaths.PlatformName;
        var core = AssetBundleManagerCore.Create(patchServerURL.TrimEnd('/') + "/" + platformName + "/");
        return core.Initialize(platformName);
    }
}
