using System;
using System.IO;
using ResourceProcessScript;
using UnityEngine;
using UnityEngine.SceneManagement;
using Engine = Assets.Script.Engine.Engine;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers over asset paths and the bundle manager. An asset path names the asset and the bundle
/// that holds it: "Assets/Items/DataManager2.prefab|asset/items.ab". A path may name a child
/// object of the asset as a third part: "Assets/Chr/Body.prefab|chr/body.ab|Body_01". A path
/// without the bundle part is the older (legacy) form; its bundle is named after its folder and the
/// core then walks up the folders to the bundle that exists.
/// </summary>
public static class AssetBundleUtil
{
    const char PathSeparator = '|';
    const string AssetBundleExtension = ".ab";
    const string SceneAssetBundleFolder = "scene/";

    #region asset path
    /// <summary>
    /// "Assets/Items/DataManager2.prefab|asset/items.ab" gives "asset/items.ab"; the legacy
    /// "Assets/Items/Potion.png" gives "assets/items.ab".
    /// </summary>
    public static string AssetPathToAssetBundleName(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return string.Empty;
        }

        var parts = assetPath.Split(PathSeparator);
        if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
        {
            return parts[1];
        }

        var folder = Path.GetDirectoryName(parts[0]);
        if (string.IsNullOrEmpty(folder))
        {
            return string.Empty;
        }
        return folder.Replace("\\", "/").ToLowerInvariant() + AssetBundleExtension;
    }

    /// <summary>
    /// Turns any path into the "asset path|bundle name" form the asset manager keys on; a sub name
    /// is kept. An empty path stays empty.
    /// </summary>
    public static string GetAssetPathLegacy(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return string.Empty;
        }

        var parts = assetPath.Split(PathSeparator);
        if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
        {
            return assetPath;
        }

        var path = parts[0] + PathSeparator + AssetPathToAssetBundleName(parts[0]);
        if (parts.Length > 2)
        {
            path += PathSeparator + parts[2];
        }
        return path;
    }

    /// <summary>
    /// The file name without extension: "Assets/UI/Title.png|ui/title.ab" gives "Title".
    /// </summary>
    public static string GetAssetNameFromAssetPath(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return string.Empty;
        }
        return Path.GetFileNameWithoutExtension(AssetPathInAssetBundle(assetPath));
    }

    /// <summary>
    /// The part a bundle knows the asset by: the path before the first '|'.
    /// </summary>
    public static string AssetPathInAssetBundle(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return string.Empty;
        }
        var index = assetPath.IndexOf(PathSeparator);
        return index < 0 ? assetPath : assetPath.Substring(0, index);
    }

    /// <summary>
    /// Splits off the sub name: "A.prefab|a.ab|Sub" gives "A.prefab|a.ab" and "Sub"; a path
    /// without one gives an empty sub name.
    /// </summary>
    static string SplitSubName(string assetPath, out string subName)
    {
        subName = string.Empty;
        if (string.IsNullOrEmpty(assetPath))
        {
            return string.Empty;
        }

        var parts = assetPath.Split(PathSeparator);
        if (parts.Length <= 2)
        {
            return assetPath;
        }

        subName = parts[2];
        return parts[0] + PathSeparator + parts[1];
    }

    /// <summary>
    /// "SceneStart" gives "scene/scenestart.ab"; no name gives null.
    /// </summary>
    public static string GetSceneAssetBundleName(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            return null;
        }
        return SceneAssetBundleFolder + levelName.ToLowerInvariant() + AssetBundleExtension;
    }

    /// <summary>
    /// The bundle of the folder above: "chr/pc/body.ab" gives "chr/pc.ab", "chr.ab" gives an empty
    /// name.
    /// </summary>
    public static string ParentDirectoryAssetBundleName(string assetBundleName)
    {
        if (string.IsNullOrEmpty(assetBundleName))
        {
            return string.Empty;
        }

        var name = assetBundleName;
        if (name.EndsWith(AssetBundleExtension, StringComparison.Ordinal))
        {
            name = name.Substring(0, name.Length - AssetBundleExtension.Length);
        }

        var index = name.LastIndexOf('/');
        if (index <= 0)
        {
            return string.Empty;
        }
        return name.Substring(0, index) + AssetBundleExtension;
    }
    #endregion

    #region asset handle
    /// <summary>
    /// Asks the engine's asset manager for the asset; null for an empty path or when there is no
    /// engine yet.
    /// </summary>
    public static IAssetHandle GetAssetHandle<T>(string assetPath, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset, bool hold = false, bool releaseAssetBundleAfterExtractAsset = true, DeleteMode deleteAssetBundleMode = DeleteMode.Delay) where T : Object
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return null;
        }

        var engine = Engine.Instance;
        if (engine == null)
        {
            Debug.LogErrorFormat("[GetAssetHandle] no engine. Asset:{0}", assetPath);
            return null;
        }

        return engine.AssetManager.Get(GetAssetPathLegacy(assetPath), typeof(T), loadPolicy, hold, releaseAssetBundleAfterExtractAsset, deleteAssetBundleMode);
    }

    public static IAssetHandle GetAssetHandleAndSubName<T>(string assetPath, out string subName, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset, bool hold = false) where T : Object
    {
        var path = SplitSubName(GetAssetPathLegacy(assetPath), out subName);
        return GetAssetHandle<T>(path, loadPolicy, hold);
    }

    /// <summary>
    /// One handle per path, in the same order; empty paths give null entries.
    /// </summary>
    public static IAssetHandle[] PreloadAssetHandles(string[] assetPaths)
    {
        if (assetPaths == null)
        {
            return new IAssetHandle[0];
        }

        var handles = new IAssetHandle[assetPaths.Length];
        for (int i = 0; i < assetPaths.Length; i++)
        {
            string subName;
            handles[i] = GetAssetHandleAndSubName<Object>(assetPaths[i], out subName);
        }
        return handles;
    }

    public static void SafeDestroyAssetHandles(ref IAssetHandle[] assetHandles)
    {
        if (assetHandles == null)
        {
            return;
        }

        for (int i = 0; i < assetHandles.Length; i++)
        {
            if (assetHandles[i] != null)
            {
                assetHandles[i].Dispose();
                assetHandles[i] = null;
            }
        }
        assetHandles = null;
    }

    /// <summary>
    /// Frees the assets nothing uses any more; the returned operation ends when that is done.
    /// </summary>
    public static AsyncOperation FlushAssetsHeap()
    {
        var operation = Resources.UnloadUnusedAssets();
        GC.Collect();
        return operation;
    }
    #endregion

    #region scene
    /// <summary>
    /// Loads a level's bundles and keeps them as the current level's, to be released by the next
    /// level load or UnloadSceneAssetBundles.
    /// </summary>
    public static AssetBundleLoadLevelOperation LoadLevelAssetBundle(string levelName, string addLevelName = null)
    {
        return AssetBundleManager.LoadLevelAsset(true, levelName, addLevelName);
    }

    /// <summary>
    /// Loads a scene's bundle that the caller releases itself (AssetBundleManager.UnsafeUnloadAsset).
    /// </summary>
    public static AssetBundleLoadLevelOperation LoadUnmanagingLevelAssetBundle(string levelName)
    {
        return AssetBundleManager.LoadLevelAsset(false, levelName);
    }

    /// <summary>
    /// Back to the first scene, which starts the game over.
    /// </summary>
    public static void LoadBootingScene()
    {
        SceneManager.LoadScene(Engine.SceneBooting);
    }
    #endregion

    #region files
    public static void CreateTempPath()
    {
        var path = AssetBundlePaths.TempPath;
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    /// <summary>
    /// Removes the temp folder with any download left in it.
    /// </summary>
    public static void DeleteTempPath()
    {
        var path = AssetBundlePaths.TempPath;
        try
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarningFormat("[DeleteTempPath] {0}", e.Message);
        }
    }

    public static void DeleteFile(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        try
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarningFormat("[DeleteFile] {0} {1}", filePath, e.Message);
        }
    }
    #endregion
}
