/*
 * Loads AssetBundles with reference counting and dependency resolution from the manifest, and
 * unloads them either at once or after a delay. Each load adds one reference to a bundle and to
 * each of its cached dependencies. A new bundle is registered in m_assetBundleRefs and also in
 * m_downloadAssetBundles, and Update drops it from the second map once its download finishes. The
 * operations returned by the load and patch methods are run once when created and then stepped by
 * Update every frame until their Update returns false. Each unload takes one reference from every
 * dependency and from the bundle. A bundle whose count reaches zero is either destroyed at once or
 * queued in m_deleteRequests, which FlushDeleteQueue drains later. Loading dependencies, patching
 * and name validation all depend on AssetBundleManifestObject being set, and Initialize starts
 * that manifest load.
 */
using System.Collections.Generic;
using ResourceProcessScript;
using UnityEngine;

/// <summary>
/// Loads AssetBundles and their dependencies.
/// </summary>
public class AssetBundleManagerCore : SingletonMonoBehaviour<AssetBundleManagerCore>, IAssetBundleManagerCore
{
    #region static
    /// <summary>
    /// Holds the delete countdown as a reference object. FlushDeleteQueue can then lower it through
    /// pair.Value inside its foreach without writing back into the dictionary it is enumerating.
    /// </summary>
    class BoxFloat
    {
        public float V = 0f;
        public BoxFloat(float v) { V = v; }
    }

    const string SoundAssetBundle = "asset/sound.ab";
    const string UiAtlasAssetBundle = "assets/uiatlas.ab";
    const string TableAssetBundle = "asset/table.ab";
    const string SceneStartAssetBundle = "scene/scenestart.ab";

    /// <summary>
    /// DeleteTime is the countdown in seconds given to a delayed unload. FlushTime is how many
    /// seconds of pending requests must build up before the queue is checked. With 3 and 5, the
    /// check 3 − (elapsed ≥ 5) is never positive, so every request present at a flush is deleted in
    /// that flush.
    /// </summary>
    const float DeleteTime = 3f;
    const float FlushTime = 5f;
    #endregion

    #region variables
    AssetBundleManifest m_AssetBundleManifest = null;
    AssetBundleFileInfos m_assetBundleFileInfos = null;
    string m_levelAssetBundleName;
    string m_addLevelAssetBundleName;
    float m_flushElapsedTime = 0f;
    int m_flushCount = 0;

    string m_BaseDownloadingURL = string.Empty;
    string[] m_Variants = new string[] { };

    /// <summary>
    /// m_assetBundleRefs holds every bundle that has a live reference count. m_downloadAssetBundles
    /// is the subset whose download or load has not yet finished.
    /// </summary>
    readonly Dictionary<string, AssetBundleRef> m_assetBundleRefs = new Dictionary<string, AssetBundleRef>();
    readonly Dictionary<string, AssetBundleRef> m_downloadAssetBundles = new Dictionary<string, AssetBundleRef>();

    /// <summary>
    /// Filtered dependency lists cached per bundle on its first LoadDependencies and removed in
    /// Delete. UnloadDependencies releases only what is listed here.
    /// </summary>
    readonly Dictionary<string, string[]> m_dependencies = new Dictionary<string, string[]>();

    readonly List<AssetBundleLoadOperation> m_inProgressOperations = new List<AssetBundleLoadOperation>();

    /// <summary>
    /// AssetBundleManifest object which can be used to load the dependecies and check suitable assetbundle variants.
    /// </summary>
    public AssetBundleManifest AssetBundleManifestObject
    {
        get
        {
            return m_AssetBundleManifest;
        }
        set
        {
            m_AssetBundleManifest = value;
            if (m_AssetBundleManifest != null)
            {
                // Caches every bundle name for fast lookups in GetValidAssetBundleName. Assigning
                // null keeps the previous set.
                m_allAssetBundles = new HashSet<string>(m_AssetBundleManifest.GetAllAssetBundles());
            }
        }
    }

    public AssetBundleFileInfos AssetBundleFileInfos
    {
        get
        {
            return m_assetBundleFileInfos;
        }
        set
        {
            m_assetBundleFileInfos = value;
        }
    }

    public string BaseDownloadingURL
    {
        get
        {
            return m_BaseDownloadingURL;
        }
        set
        {
            m_BaseDownloadingURL = value;
        }
    }

    HashSet<string> m_allAssetBundles = new HashSet<string>();
    /// <summary>
    /// Bundles whose count reached zero, mapped to their remaining countdown. m_removeList is one
    /// scratch list shared by Update, FlushDeleteQueue and FlushDeleteRequests, so entries can be
    /// collected first and removed after enumeration.
    /// </summary>
    readonly Dictionary<string, BoxFloat> m_deleteRequests = new Dictionary<string, BoxFloat>();
    readonly List<string> m_removeList = new List<string>();
    #endregion

    /// <summary>
    /// Reuses the core already registered with AssetBundleManager if there is one. Otherwise it
    /// creates a GameObject carrying this component, keeps it across scene loads and registers it.
    /// In both cases the base URL is replaced by downloadURL.
    /// </summary>
    public static AssetBundleManagerCore Create(string downloadURL)
    {
        AssetBundleManagerCore core;
        if (AssetBundleManager.Core != null)
        {
            core = AssetBundleManager.Core as AssetBundleManagerCore;
        }
        else
        {
            var go = new GameObject("AssetBundleManagerCore", typeof(AssetBundleManagerCore));
            core = go.GetComponent<AssetBundleManagerCore>();
            DontDestroyOnLoad(go);

            AssetBundleManager.SetCore(core);
        }

        core.BaseDownloadingURL = downloadURL;
        return core;
    }

    public AssetBundleLoadOperation Initialize(string manifestAssetBundleName)
    {
        if (m_AssetBundleManifest != null)
        {
            Destroy(m_AssetBundleManifest);
            m_AssetBundleManifest = null;
        }

        // Drops a reference still held on a previous manifest bundle, deleting it immediately if
        // that was the last reference. LoadAssetBundle below then starts a fresh download instead
        // of only adding a reference to the old entry.
        UnloadAssetBundle(manifestAssetBundleName, DeleteMode.Immidiate);

        LoadAssetBundle(manifestAssetBundleName, true, true);
        var operation = new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest), this);
        // The first step runs right away, and the operation is queued for Update only while it
        // reports it is still running.
        if (operation.Update())
        {
            m_inProgressOperations.Add(operation);
        }
        return operation;
    }

    #region 미리 전부 로드해 버리는 기능.(테스트방식이라 보면됨)
    /// <summary>
    /// Needs the manifest to be loaded. Each call adds one more reference to every bundle and its
    /// dependencies, all loaded asynchronously.
    /// </summary>
    public void LoadAllAssetBundles()
    {
        var allAssetBundles = m_AssetBundleManifest.GetAllAssetBundles();
        foreach (var it in allAssetBundles)
        {
            LoadAssetBundle(it, false, true);
        }
    }
    #endregion


    #region public function
    /// <summary>
    /// Force-destroys all tracked bundles and pending operations, then empties the maps so no
    /// queued delete or operation touches a destroyed entry afterwards.
    /// </summary>
    public void ClearCore()
    {
        foreach (var it in m_assetBundleRefs)
        {
            it.Value.ForceDestroy();
        }

        foreach (var it in m_downloadAssetBundles)
        {
            it.Value.ForceDestroy();
        }

        foreach (var it in m_inProgressOperations)
        {
            it.ForceDestroy();
        }

        m_assetBundleRefs.Clear();
        // 다운로드가 끝난 후에는 반드시 삭제해줄것.
        m_downloadAssetBundles.Clear();
        m_inProgressOperations.Clear();
        m_deleteRequests.Clear();
    }

    protected override void OnDestroy()
    {
        ClearCore();
        base.OnDestroy();
    }

    public void DestroyCore()
    {
        Destroy(gameObject);
    }

    void AwakeSingleton()
    {
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    #region 에셋 로딩
    /// <summary>
    /// The bundle loads asynchronously only for AsyncAll, and the asset load is asynchronous for
    /// anything except Block. For example, AsyncAsset gives a synchronous bundle load with an
    /// asynchronous asset load, while Block makes both synchronous.
    /// </summary>
    public AssetBundleLoadAssetOperation LoadAsset(string assetBundleName, string assetPath, System.Type type, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset)
    {
        assetBundleName = GetValidAssetBundleName(assetBundleName);

        LoadAssetBundle(assetBundleName, false, loadPolicy == LoadPolicy.AsyncAll);
        var operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetPath, type, this, loadPolicy != LoadPolicy.Block);
        // If this first step already completes, the operation is never queued, so a blocking load
        // finishes inside this call.
        if (operation.Update())
        {
            m_inProgressOperations.Add(operation);
        }

        return operation;
    }

    /// <summary>
    /// Releases the one reference that LoadAsset added to the bundle and its dependencies. Clearing
    /// the caller's variable keeps the same operation from being released twice.
    /// </summary>
    public void ReleaseAssetOperation(ref AssetBundleLoadAssetOperation op, DeleteMode deleteMode)
    {
        if (op == null || string.IsNullOrEmpty(op.AssetBundleName))
        {
            return;
        }

        UnloadAssetBundle(op.AssetBundleName, deleteMode);
        op = null;
    }
    #endregion

    #region 씬로딩
    /// <summary>
    /// When managing is true, the previously tracked scene bundles are released immediately, and
    /// the new names are recorded for UnloadSceneAssetBundles. Loads made with managing false are
    /// not recorded, so those unload methods never release them.
    /// </summary>
    public AssetBundleLoadLevelOperation LoadLevelAsset(bool managing, string levelName, string addLevelName = null)
    {
        AssetBundleLoadLevelOperation operation = null;

        var sceneAssetBundle = AssetBundleUtil.GetSceneAssetBundleName(levelName);
        var addsceneAssetBundle = AssetBundleUtil.GetSceneAssetBundleName(addLevelName);
        if (managing)
        {
            UnloadSceneAssetBundles(DeleteMode.Immidiate);
        }

        // LoadAssetBundle is passed as a delegate, so the operation loads the scene bundles itself
        // through the normal reference-counted path.
        operation = new AssetBundleLoadLevelOperationFull(sceneAssetBundle, addsceneAssetBundle, LoadAssetBundle, this);

        if (operation.Update())
        {
            m_inProgressOperations.Add(operation);
        }

        if (managing)
        {
            m_levelAssetBundleName = sceneAssetBundle;
            m_addLevelAssetBundleName = addsceneAssetBundle;
        }

        return operation;
    }

    public void UnloadSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        UnloadLevelSceneAssetBundles(deleteMode);
        UnloadBgSceneAssetBundles(deleteMode);
    }

    /// <summary>
    /// Releases the additive scene bundle. The name is cleared so a second call does nothing.
    /// </summary>
    public void UnloadLevelSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        if (!string.IsNullOrEmpty(m_addLevelAssetBundleName))
        {
            UnloadAssetBundle(m_addLevelAssetBundleName, deleteMode);
            m_addLevelAssetBundleName = null;
        }
    }
    public void UnloadBgSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay)
    {
        if (!string.IsNullOrEmpty(m_levelAssetBundleName))
        {
            UnloadAssetBundle(m_levelAssetBundleName, deleteMode);
            m_levelAssetBundleName = null;
        }
    }
    #endregion

    #region unload
    /// <summary>
    /// Mirrors one LoadAssetBundle call: one reference is taken from each cached dependency, then
    /// one from the bundle itself.
    /// </summary>
    public void UnloadAssetBundle(string assetBundleName, DeleteMode deleteMode)
    {
        UnloadDependencies(assetBundleName, deleteMode);
        UnloadAssetBundleInternal(assetBundleName, deleteMode);
    }

    protected void UnloadDependencies(string assetBundleName, DeleteMode deleteMode)
    {
        string[] dependencies = null;
        // Bundles with no cached list, such as those with no dependencies or the manifest bundle,
        // release only themselves.
        if (!m_dependencies.ContainsKey(assetBundleName))
        {
            return;
        }

        if (!m_dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            Debug.LogErrorFormat("{0} dependencies can't be null", assetBundleName);
            return;
        }

        // 다른놈에서 참조하지 않는 모든 디펜던시들 제거. 삭제예약함.
        foreach (var dependency in dependencies)
        {
            UnloadAssetBundleInternal(dependency, deleteMode);
        }
    }

    private void UnloadAssetBundleInternal(string assetBundleName, DeleteMode deleteMode)
    {
        // This bundle is never unloaded, and LoadAssetBundleInternal adds no further references to
        // it once it is tracked, so its count stays at its initial value.
        if (assetBundleName == UiAtlasAssetBundle)
        {
            //문제많음. 공용리소스라 언로드 시키지 않음.
            return;
        }

        AssetBundleRef bundle;
        if (!m_assetBundleRefs.TryGetValue(assetBundleName, out bundle))
        {
            return;
        }

        if (bundle.SubRef()) // assetBundles.Value가 0이라서 언로드 타임
        {
            // ImmidiateAndUnloadAll also destroys objects already loaded from the bundle. Every
            // other mode starts a DeleteTime countdown, which a reload within that window cancels.
            if (deleteMode == DeleteMode.Immidiate || deleteMode == DeleteMode.ImmidiateAndUnloadAll)
            {
                var unloadAllLoadedAsset = deleteMode == DeleteMode.ImmidiateAndUnloadAll;
                Delete(assetBundleName, unloadAllLoadedAsset);
            }
            else
            {
                m_deleteRequests.Add(assetBundleName, new BoxFloat(DeleteTime));
            }
        }
    }
    #endregion

    #region assetbundle loading
    /// <summary>
    /// The manifest bundle skips remapping and dependency loading, because the manifest is not
    /// available yet while it is itself loading.
    /// </summary>
    private void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest, bool async)
    {
        if (!isLoadingAssetBundleManifest)
        {
            assetBundleName = RemapVariantName(assetBundleName);
        }

        LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest, async);
        if (!isLoadingAssetBundleManifest)
        {
            LoadDependencies(assetBundleName, async);
        }
    }

    string RemapVariantName(string assetBundleName)
    {
        return assetBundleName;
    }

    /// <summary>
    /// Returns true when the bundle was already tracked and only its reference count changed.
    /// Returns false when a new entry was created.
    /// </summary>
    bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest, bool async)
    {
        AssetBundleRef bundle = null;
        m_assetBundleRefs.TryGetValue(assetBundleName, out bundle);
        if (bundle != null)
        {
            if (assetBundleName == UiAtlasAssetBundle)
            {
                return true;
            }

            // Re-acquiring a bundle that is waiting for delayed deletion cancels the pending
            // delete.
            m_deleteRequests.Remove(assetBundleName);
            bundle.AddRef();
            return true;
        }

        // The remote URL is used only for the manifest. Other bundles are read from the local path
        // RootFullPath + name, with the given async flag.
        string url = m_BaseDownloadingURL + assetBundleName;
        AssetBundleRef assetBundle;

        // For manifest assetbundle, always download it as we don't have hash for it.
        if (isLoadingAssetBundleManifest)
        {
            var www = new WWW(url); // don't need hash value
            assetBundle = new AssetBundleRef(assetBundleName, www);
        }
        else
        {
            string savePath = AssetBundlePaths.RootFullPath + assetBundleName;
            assetBundle = new AssetBundleRef(assetBundleName, savePath, async);
        }

        m_downloadAssetBundles.Add(assetBundleName, assetBundle);
        m_assetBundleRefs.Add(assetBundleName, assetBundle);

        return false;
    }

    bool IgnoreTableAssetBundleDependency(string assetBundleName, string dependency)
    {
        return false;
    }

    /// <summary>
    /// Builds the dependency list once per bundle, skipping empty names and the bundle's own name.
    /// For example, a manifest answer of ["a.ab", "", "x.ab"] for "x.ab" is cached as ["a.ab"].
    /// Bundles with no dependencies are not cached, so the manifest is queried again on every load.
    /// </summary>
    void LoadDependencies(string assetBundleName, bool async)
    {
        if (m_AssetBundleManifest == null)
        {
            Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
            return;
        }

        // Get dependecies from the AssetBundleManifest object..
        if (!m_dependencies.ContainsKey(assetBundleName))
        {
            var dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
            if (dependencies.Length == 0)
            {
                return;
            }

            var dependancyList = new List<string>();
            for (int i = 0; i < dependencies.Length; i++)
            {
                var dependency = dependencies[i];
                if (string.IsNullOrEmpty(dependency))
                {
                    continue;
                }

                if (dependency == assetBundleName)
                {
                    continue;
                }

                if (IgnoreTableAssetBundleDependency(assetBundleName, dependency))
                {
                    continue;
                }

                dependancyList.Add(RemapVariantName(dependencies[i]));
            }

            m_dependencies.Add(assetBundleName, dependancyList.ToArray());
        }

        // Calls LoadAssetBundleInternal rather than LoadAssetBundle, because GetAllDependencies
        // already returns indirect dependencies. Each call adds one reference per listed
        // dependency, which UnloadDependencies later takes back.
        var names = m_dependencies[assetBundleName];
        for (int i = 0; i < names.Length; i++)
        {
            LoadAssetBundleInternal(names[i], false, async);
        }


    }
    #endregion

    #region info
    /// <summary>
    /// Returns the bundle only when it and every cached dependency have loaded without error;
    /// otherwise returns null. error holds the last error found, so it may be overwritten
    /// by a later dependency's error.
    /// </summary>
    public AssetBundleRef GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        error = null;
        AssetBundleRef bundleRef = null;
        m_assetBundleRefs.TryGetValue(assetBundleName, out bundleRef);
        if (bundleRef == null)
        {
            return null;
        }

        string[] dependencies = null;

        // Without a cached list, the bundle is judged by its own error and loaded state alone.
        if (!m_dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return GetLoadedAssetBundleIfNoError(bundleRef, ref error);
        }

        var missingDependency = false;
        foreach (var dependency in dependencies)
        {
            AssetBundleRef childRef;
            m_assetBundleRefs.TryGetValue(dependency, out childRef);
            string childError = null;
            childRef = GetLoadedAssetBundleIfNoError(childRef, ref childError);
            if (childError != null)
            {
                error = childError;
            }

            if (childRef == null)
            {
                missingDependency = true;
            }
        }

        if (missingDependency)
        {
            return null;
        }

        if (!bundleRef.Loaded)
        {
            return null;
        }

        return bundleRef;
    }
    #endregion


    /// <summary>
    /// Always copies the bundle's Error into error, even when it is null, and returns the bundle
    /// only once it has loaded without an error.
    /// </summary>
    AssetBundleRef GetLoadedAssetBundleIfNoError(AssetBundleRef bundleRef, ref string error)
    {
        if (bundleRef == null)
        {
            return null;
        }

        error = bundleRef.Error;
        if (error != null)
        {
            return null;
        }

        if (!bundleRef.Loaded)
        {
            return null;
        }

        return bundleRef;
    }

    /// <summary>
    /// Runs the same pass that Unity's per-frame Update runs, on demand.
    /// </summary>
    public void ForceUpdate()
    {
        Update();
    }

    /// <summary>
    /// Order of work: first retire finished downloads, then step the queued operations, then
    /// process delayed deletes.
    /// </summary>
    void Update()
    {
        m_removeList.Clear();

        foreach (var keyValue in m_downloadAssetBundles)
        {
            var assetBundleName = keyValue.Key;
            var assetBundle = keyValue.Value;

            if (assetBundle.CheckDownloadDone())
            {
                if (assetBundle.Error != null)
                {
                    Debug.LogWarning("download fail " + assetBundleName
                        + " error: " + assetBundle.Error);
                }
                m_removeList.Add(assetBundleName);
            }
        }

        // Removal happens after the foreach, because removing from the dictionary while
        // enumerating it would invalidate the enumerator.
        for (int i = 0; i < m_removeList.Count; i++)
        {
            m_downloadAssetBundles.Remove(m_removeList[i]);
        }

        // 로딩이 끝난 로드 연산을 삭제
        int i1 = 0;
        // The index advances only when nothing is removed, so RemoveAt does not skip the element
        // that shifts into the current slot.
        while (i1 < m_inProgressOperations.Count)
        {
            var operation = m_inProgressOperations[i1];
            if (!operation.Update())
            {
                m_inProgressOperations.RemoveAt(i1);
            }
            else
            {
                ++i1;
            }
        }

        FlushDeleteQueue();
    }
    /// <summary>
    /// Elapsed time builds up only while requests are pending. For example, after five frames of 1
    /// s a request at 3 gives 3 − 5 = −2, so the bundle is deleted. A request at 8 would drop to 3
    /// and wait for the next flush.
    /// </summary>
    void FlushDeleteQueue()
    {
        var requestCount = m_deleteRequests.Count;
        if (requestCount == 0)
        {
            return;
        }

        var deltaTime = Time.deltaTime;
        m_flushElapsedTime += deltaTime;
        if (m_flushElapsedTime < FlushTime)
        {
            return;
        }

        m_removeList.Clear();

        //  애초에 삭제 예약된 리스트.

        foreach (var pair in m_deleteRequests)
        {
            var value = pair.Value.V - m_flushElapsedTime;
            if (value > 0f)
            {
                pair.Value.V = value;
            }
            else
            {
                m_removeList.Add(pair.Key);
            }
        }

        // Reset even when nothing was deleted, so the next check waits another FlushTime.
        m_flushElapsedTime = 0f;

        if (m_removeList.Count == 0)
        {
            return;
        }

        for (var i = 0; i < m_removeList.Count; i++)
        {
            var deleteName = m_removeList[i];
            Delete(deleteName, false);
            m_deleteRequests.Remove(deleteName);
        }

        // Cycles m_flushCount through 0, 1, 2, 3. FlushDeleteRequests resets it to 0.
        if (m_flushCount % 4 == 3)
        {
            m_flushCount = 0;
        }
        else
        {
            m_flushCount++;
        }
    }

    /// <summary>
    /// The bundle must still be tracked, because the dictionary indexer throws for a missing name.
    /// Its cached dependency list is dropped so a later load queries the manifest again. Callers
    /// remove the name from m_deleteRequests themselves.
    /// </summary>
    private void Delete(string deleteName, bool unloadAllLoadedAsset)
    {
        m_assetBundleRefs[deleteName].Destroy(unloadAllLoadedAsset);
        m_assetBundleRefs.Remove(deleteName);
        m_downloadAssetBundles.Remove(deleteName);
        m_dependencies.Remove(deleteName);
    }

    /// <summary>
    /// Returns null until the manifest is set. Unlike the load methods, the operation is queued
    /// without a first step here.
    /// </summary>
    public AssetBundlePatchOperation PatchAssetBundles(string[] downloadAssetBundles, long needDownloadBytes, WWWQuery wwwQuery = null)
    {
        if (m_AssetBundleManifest == null)
            return null;

        var operation = new AssetBundlePatchOperationFull(m_BaseDownloadingURL, downloadAssetBundles, needDownloadBytes, this, wwwQuery);
        m_inProgressOperations.Add(operation);
        return operation;
    }

    public AssetBundlePatchCheckOperation PatchCheckOperation(WWWQuery wwwQuery = null)
    {
        if (m_AssetBundleManifest == null)
            return null;
        var allAssetBundles = m_AssetBundleManifest.GetAllAssetBundles();

        var operation = new AssetBundlePatchCheckOperationFull(m_BaseDownloadingURL, allAssetBundles, this, wwwQuery);
        m_inProgressOperations.Add(operation);
        return operation;
    }

    public AssetBundleManager.CoreType GetCoreType()
    {
        return AssetBundleManager.CoreType.Full;
    }

    /// <summary>
    /// Deletes every queued bundle now, whatever its remaining countdown. The keys are copied to
    /// m_removeList first because Delete is called while the queue is still full.
    /// </summary>
    public void FlushDeleteRequests(bool unloadAllLoadedAsset)
    {
        if (m_deleteRequests.Count == 0) return;

        m_removeList.Clear();
        m_removeList.AddRange(m_deleteRequests.Keys);
        for (var i = 0; i < m_removeList.Count; i++)
        {
            var deleteName = m_removeList[i];
            Delete(deleteName, unloadAllLoadedAsset);
        }
        m_removeList.Clear();
        m_deleteRequests.Clear();
        m_flushCount = 0;
    }

    /// <summary>
    /// Tries the name, then each name that ParentDirectoryAssetBundleName produces from it, and
    /// returns the first one listed in the manifest. If the chain ends in an empty name, or no
    /// manifest is set, the input is returned unchanged.
    /// </summary>
    public string GetValidAssetBundleName(string assetBundleName)
    {
        if (m_AssetBundleManifest == null)
            return assetBundleName;

        var name = assetBundleName;
        while (!string.IsNullOrEmpty(name))
        {
            if (m_allAssetBundles.Contains(name))
                return name;

            name = AssetBundleUtil.ParentDirectoryAssetBundleName(name);
        }
        return assetBundleName;
    }
}
