using System;
using ResourceProcessScript;
using UnityEngine;

/// <summary>
/// The one entry point to bundle loading. It hands every request to the core that
/// AssetBundleManagerCoreCreator made; with no core yet, loads give null operations and unloads do
/// nothing.
/// </summary>
public static class AssetBundleManager
{
    public enum CoreType
    {
        Full,
    }

    static IAssetBundleManagerCore m_core = null;

    public static IAssetBundleManagerCore Core
    {
        get
        {
            // A core whose GameObject was destroyed compares equal to null.
            var component = m_core as UnityEngine.Object;
            if (m_core != null && (object)component != null && component == null)
            {
                m_core = null;
            }
            return m_core;
        }
    }

    public static void SetCore(IAssetBundleManagerCore core)
    {
        m_core = core;
    }

    #region load
    public static AssetBundleLoadAssetOperation LoadAsset(string assetBundleName, string assetPath, Type type, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset)
    {
        var core = Core;
        if (core == null)
        {
            Debug.LogErrorFormat("[AssetBundleManager] no core. AssetBundle:{0} Asset:{1}", assetBundleName, assetPath);
            return null;
        }
        // The bundle knows the asset by its path alone, without the "|bundle" part.
        return core.LoadAsset(assetBundleName, AssetBundleUtil.AssetPathInAssetBundle(assetPath), type, loadPolicy);
    }

    public static void ReleaseAssetOperation(ref AssetBundleLoadAssetOperation op, DeleteMode deleteMode)
    {
        var core = Core;
        if (core == null)
        {
            op = null;
            return;
        }
        core.ReleaseAssetOperation(ref op, deleteMode);
    }

    public static AssetBundleLoadLevelOperation LoadLevelAsset(bool managing, string levelName, string addLevelName = null)
    {
        var core = Core;
        if (core == null)
        {
            Debug.LogErrorFormat("[AssetBundleManager] no core. Level:{0}", levelName);
            return null;
        }
        return core.LoadLevelAsset(managing, levelName, addLevelName);
    }
    #endregion

    #region unload
    public static void UnloadSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        var core = Core;
        if (core != null)
        {
            core.UnloadSceneAssetBundles(deleteMode);
        }
    }

    public static void UnloadLevelSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        var core = Core;
        if (core != null)
        {
            core.UnloadLevelSceneAssetBundles(deleteMode);
        }
    }

    public static void UnloadBgSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        var core = Core;
        if (core != null)
        {
            core.UnloadBgSceneAssetBundles(deleteMode);
        }
    }

    /// <summary>
    /// Releases the bundle of a scene loaded with LoadUnmanagingLevelAssetBundle. Unsafe because
    /// nothing checks that the caller loaded it: an unload it did not pair releases someone
    /// else's reference.
    /// </summary>
    public static void UnsafeUnloadAsset(string sceneName, DeleteMode deleteMode)
    {
        var core = Core;
        if (core == null)
        {
            return;
        }

        var assetBundleName = AssetBundleUtil.GetSceneAssetBundleName(sceneName);
        if (string.IsNullOrEmpty(assetBundleName))
        {
            return;
        }
        core.UnloadAssetBundle(assetBundleName, deleteMode);
    }

    public static void FlushDeleteRequests(bool unloadAllLoadedAsset)
    {
        var core = Core;
        if (core != null)
        {
            core.FlushDeleteRequests(unloadAllLoadedAsset);
        }
    }

    /// <summary>
    /// Drops every bundle the core holds; the core itself stays.
    /// </summary>
    public static void ClearCore()
    {
        var core = Core;
        if (core != null)
        {
            core.ClearCore();
        }
    }
    #endregion

    #region patch
    public static AssetBundlePatchCheckOperation PatchCheckOperation(WWWQuery wwwQuery = null)
    {
        var core = Core;
        if (core == null)
        {
            return null;
        }
        return core.PatchCheckOperation(wwwQuery);
    }

    public static AssetBundlePatchOperation PatchAssetBundles(string[] downloadAssetBundles, long needDownloadBytes, WWWQuery wwwQuery = null)
    {
        var core = Core;
        if (core == null)
        {
            return null;
        }
        return core.PatchAssetBundles(downloadAssetBundles, needDownloadBytes, wwwQuery);
    }
    #endregion
}
