/*
 * Holds a reference-counted cache of assets loaded from asset bundles, keyed by asset path
 * together with the bundle name derived from it. Get creates or reuses a shared AssetRef,
 * registers a fresh Handle for it and returns an AssetHandle. Disposing that handle calls Return,
 * and when the count reaches zero the asset is either deleted at once or queued for delayed
 * deletion. Update must run regularly: it polls loads still in progress and drains the delayed
 * delete queue in batches. A held asset keeps one extra reference until ReleaseHoldedAssets.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ResourceProcessScript;
using Engine = Assets.Script.Engine.Engine;
using Object = UnityEngine.Object;
using ResourceProcessScript;

public class AssetManager
{
    /// <summary>
    /// Seconds a released asset waits in m_deleteRequests. The wait is checked only in FlushTime
    /// batches, so with 7 and 10 every queued entry is deleted at the first flush, once 10 seconds
    /// of frame time have built up while the queue is non-empty.
    /// </summary>
    const float DeleteTime = 7.0f;
    const float FlushTime = 10f;
    float m_flushElapsedTime;

    /// <summary>
    /// Every live ref by name, including those loading and those queued for deletion;
    /// m_assetHandles maps each outstanding Handle to its ref.
    /// </summary>
    readonly Dictionary<AssetNameSet, AssetRef> m_assetRefs = new Dictionary<AssetNameSet, AssetRef>();
    readonly Dictionary<Handle, AssetRef> m_assetHandles = new Dictionary<Handle, AssetRef>();

    readonly Dictionary<AssetNameSet, AssetRef> m_loadingAssetRefs = new Dictionary<AssetNameSet, AssetRef>();
    /// <summary>
    /// Zero-count refs waiting for delayed deletion. The remaining time is boxed so
    /// FlushDeleteQueue can change it while enumerating, without writing into the dictionary during
    /// the loop.
    /// </summary>
    readonly Dictionary<AssetNameSet, BoxFloat> m_deleteRequests = new Dictionary<AssetNameSet, BoxFloat>();
    
    /// <summary>
    /// At most one extra hold handle per name, each adding one reference.
    /// </summary>
    readonly Dictionary<AssetNameSet, Handle> m_holdAssetHandles = new Dictionary<AssetNameSet, Handle>();

    /// <summary>
    /// Scratch list shared by Update, FlushDeleteQueue and FlushDeleteRequests, so entries can be
    /// removed after enumeration ends.
    /// </summary>
    readonly List<AssetNameSet> m_removeList = new List<AssetNameSet>();

    void Return(Handle handle, DeleteMode deleteMode)
    {
        AssetRef assetRef;
        // Handles that are unknown or already returned are ignored.
        if (m_assetHandles.TryGetValue(handle, out assetRef) == false) return;
        
        // At zero the ref stays in m_assetRefs. Delay mode queues it, and a Get before the
        // deadline revives it; any other mode deletes it now.
        if (assetRef.SubRef())
        {
            if (deleteMode == DeleteMode.Delay)
            {
                m_deleteRequests.Add(assetRef.AssetNameSet, new BoxFloat(DeleteTime));
            }
            else
            {
                Delete(assetRef.AssetNameSet, deleteMode);
            }
        }
        m_assetHandles.Remove(handle);
    }

    public IAssetHandle Get(string assetPath, System.Type type, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset, bool hold = false, bool releaseAssetBundleAfterExtractAsset = true, DeleteMode deleteAssetBundleMode = DeleteMode.Delay)
    {
        AssetNameSet nameSet = new AssetNameSet(assetPath);

        AssetRef assetRef;
        // A new ref starts its load in its constructor and joins the loading set. An existing ref
        // keeps its original type and load policy, and is pulled out of the delete queue if its
        // count had dropped to zero.
        if (m_assetRefs.TryGetValue(nameSet, out assetRef) == false)
        {
            assetRef = new AssetRef(nameSet, type, loadPolicy, releaseAssetBundleAfterExtractAsset, deleteAssetBundleMode);
            m_assetRefs.Add(nameSet, assetRef);

            m_loadingAssetRefs.Add(nameSet, assetRef);
        }
        else
        {
            m_deleteRequests.Remove(nameSet);
        }

        assetRef.AddRef();
        // Every Get overwrites the bundle delete mode, so the latest caller decides how the bundle
        // is later released.
        assetRef.ChangeAssetBundleDeleteMode(deleteAssetBundleMode);

        Handle assetHandle = new Handle();
        m_assetHandles.Add(assetHandle, assetRef);

        // For example, Get with hold twice gives counts of 2 and then 3, because only the first
        // call adds a hold reference. ReleaseHoldedAssets later returns just that one hold handle.
        if (hold && m_holdAssetHandles.ContainsKey(nameSet) == false)
        {
            assetRef.AddRef();
            Handle holdAssetHandle = new Handle();
            m_assetHandles.Add(holdAssetHandle, assetRef);
            m_holdAssetHandles.Add(nameSet, holdAssetHandle);
        }

        return new AssetHandle(assetHandle, assetRef, this);
    }

    /// <summary>
    /// Adds a reference to an existing ref without touching the loading or delete queues;
    /// AssetHandle.Clone uses it.
    /// </summary>
    IAssetHandle CloneHandle(AssetRef assetRef)
    {
        assetRef.AddRef();
        Handle assetHandle = new Handle();
        m_assetHandles.Add(assetHandle, assetRef);

        return new AssetHandle(assetHandle, assetRef, this);
    }

    public void ReleaseHoldedAssets()
    {
        if (m_holdAssetHandles.Count == 0) return;

        foreach (Handle holdAssetHandle in m_holdAssetHandles.Values)
        {
            // Immidiate mode means an asset kept alive only by its hold reference is deleted at
            // once rather than queued.
            Return(holdAssetHandle, DeleteMode.Immidiate);
        }
        m_holdAssetHandles.Clear();
    }

    /// <summary>
    /// Destroys every ref at once and forgets all handles. AssetHandle objects still in callers'
    /// hands then find their Handle unknown, so Dispose does nothing and GetAsset returns null.
    /// </summary>
    public void Clear()
    {
        foreach (AssetRef assetRef in m_assetRefs.Values)
        {
            assetRef.Destroy(DeleteMode.Immidiate);
        }
        m_assetRefs.Clear();
        m_assetHandles.Clear();
        m_loadingAssetRefs.Clear();
        m_deleteRequests.Clear();
        m_holdAssetHandles.Clear();
    }

    public void Update(bool flushAssetHeap)
    {
        m_removeList.Clear();
        foreach (KeyValuePair<AssetNameSet, AssetRef> kv in m_loadingAssetRefs)
        {
            AssetRef assetRef = kv.Value;

            // Finished refs are collected first and removed after the loop, because removing
            // entries from the dictionary during foreach would break the enumeration.
            assetRef.UpdateLoadOp();
            
            if (assetRef.IsLoaded)
            {
                m_removeList.Add(kv.Key);
            }
        }
        for (int i = 0, n = m_removeList.Count; i < n; i++)
        {
            m_loadingAssetRefs.Remove(m_removeList[i]);
        }

        FlushDeleteQueue(flushAssetHeap);
    }

    void FlushDeleteQueue(bool flushAssetHeap)
    {
        if (m_deleteRequests.Count == 0)
            return;

        // Time builds up only while the queue is non-empty and is reset after each batch.
        m_flushElapsedTime += Engine.Instance.DeltaTime;
        if (m_flushElapsedTime < FlushTime)
            return;
        
        m_removeList.Clear();
        foreach (KeyValuePair<AssetNameSet, BoxFloat> kv in m_deleteRequests)
        {
            // For example, an entry with 7 seconds left at an elapsed time of 10.2 gets -3.2 and
            // is deleted. An entry with 15 left is cut to 4.8 and checked again at the next batch.
            float remainDeleteTime = kv.Value.V - m_flushElapsedTime;
            if (remainDeleteTime > 0)
            {
                kv.Value.V = remainDeleteTime;
            }
            else
            {
                m_removeList.Add(kv.Key);
            }
        }
        m_flushElapsedTime = 0;

        if (m_removeList.Count == 0) return;

        for (int i = 0; i < m_removeList.Count; i++)
        {
            AssetNameSet name = m_removeList[i];
            Delete(name, DeleteMode.Delay);
            m_deleteRequests.Remove(name);
        }
        
        // The optional heap flush runs only when something was actually deleted in this batch.
        if (flushAssetHeap)
        {
            AssetBundleUtil.FlushAssetsHeap();
        }
    }

    void Delete(AssetNameSet deleteName, DeleteMode deleteMode)
    {
        // Destroys the ref and drops it from the live and loading sets. It does not touch
        // m_deleteRequests, so callers clear that themselves.
        m_assetRefs[deleteName].Destroy(deleteMode);
        m_assetRefs.Remove(deleteName);

        m_loadingAssetRefs.Remove(deleteName);
    }

    /// <summary>
    /// Deletes everything queued at once with Immidiate mode, ignoring remaining times.
    /// m_flushElapsedTime is left unchanged.
    /// </summary>
    public void FlushDeleteRequests()
    {
        if (m_deleteRequests.Count == 0) return;

        m_removeList.Clear();
        m_removeList.AddRange(m_deleteRequests.Keys);
        for (int i = 0; i < m_removeList.Count; i++)
        {
            AssetNameSet name = m_removeList[i];
            Delete(name, DeleteMode.Immidiate);
        }
        m_removeList.Clear();
        m_deleteRequests.Clear();
    }


    /// <summary>
    /// Shared state for one name: reference count, extracted asset and load operation. It counts as
    /// loaded once the asset is extracted, or at once when LoadAsset returns null.
    /// </summary>
    class AssetRef
    {
        readonly AssetNameSet m_assetNameSet;
        int m_refCount;
        Object m_asset;
        bool m_loaded;

        bool m_releaseAssetBundleAfterExtractAsset;
        DeleteMode m_assetBundleDeleteMode;
        AssetBundleLoadAssetOperation m_loadOp;

        public AssetRef(AssetNameSet nameSet, System.Type type, LoadPolicy loadPolicy = LoadPolicy.AsyncAsset, bool releaseAssetBundleAfterExtractAsset = true, DeleteMode assetBundleDeleteMode = DeleteMode.Delay)
        {
            m_releaseAssetBundleAfterExtractAsset = releaseAssetBundleAfterExtractAsset;
            m_assetBundleDeleteMode = assetBundleDeleteMode;

            m_assetNameSet = nameSet;
            m_loadOp = AssetBundleManager.LoadAsset(m_assetNameSet.AssetBundleName, m_assetNameSet.AssetPath, type, loadPolicy);
            // A null operation is treated as loaded with no asset, so GetAsset returns null.
            if (m_loadOp == null)
            {
                m_loaded = true;
            }
            else
            {
                // An operation that is already finished is extracted right away; Update still
                // visits the ref once and drops it from the loading set.
                if (m_loadOp.IsDone())
                {
                    ExtractAsset();
                }
            }
        }

        void ExtractAsset()
        {
            m_asset = m_loadOp.GetAsset();
            m_loaded = true;

            // Without this flag the operation is kept until Destroy or ReleaseLoadedAssetBundle
            // hands it back.
            if (m_releaseAssetBundleAfterExtractAsset)
            {
                AssetBundleManager.ReleaseAssetOperation(ref m_loadOp, m_assetBundleDeleteMode);
            }
        }


        public bool IsLoaded
        {
            get { return m_loaded; }
        }

        public AssetNameSet AssetNameSet
        {
            get { return m_assetNameSet; }
        }

        public int RefCount
        {
            get { return m_refCount; }
        }

        public float LoadProgress
        {
            get
            {
                // m_loadOp is not null here while unloaded, because a null operation marks the ref
                // loaded in the constructor.
                return IsLoaded ? 1f : m_loadOp.Progress;
            }
        }

        public T GetAsset<T>() where T : Object
        {
            if (m_asset == null || IsLoaded == false) return null;

            return m_asset as T;
        }

        public bool SubRef()
        {
            --m_refCount;

            // Returns true only on the step that reaches zero.
            if (m_refCount == 0) return true;
            
            return false;
        }

        public void Destroy(DeleteMode deleteMode = DeleteMode.Delay)
        {
            m_asset = null;
            if (m_loadOp != null)
                AssetBundleManager.ReleaseAssetOperation(ref m_loadOp, deleteMode);
        }

        public void AddRef()
        {
            ++m_refCount;
        }

        public void UpdateLoadOp()
        {
            if (IsLoaded) return;
            
            if (m_loadOp.IsDone())
            {
                ExtractAsset();
            }
        }

        public void ReleaseLoadedAssetBundle(DeleteMode deleteMode = DeleteMode.Delay)
        {
            // The flag and mode are set first, so a load still in progress releases its operation
            // when ExtractAsset runs.
            m_releaseAssetBundleAfterExtractAsset = true;
            m_assetBundleDeleteMode = deleteMode;
            
            if (m_loaded == false || m_loadOp == null) return;  // 목표 에셋이 존재하지 않으면 m_loadOp = null, 로드가 완료되지 않았으면 무시
            
            AssetBundleManager.ReleaseAssetOperation(ref m_loadOp, m_assetBundleDeleteMode);
        }

        public void ChangeAssetBundleDeleteMode(DeleteMode deleteMode = DeleteMode.Delay)
        {
            m_assetBundleDeleteMode = deleteMode;
        }
    }


    /// <summary>
    /// Value-type key whose equality and hash use both the path and the derived bundle name.
    /// </summary>
    struct AssetNameSet
    {
        public readonly string AssetBundleName;
        public readonly string AssetPath;

        public AssetNameSet(string assetPath)
        {
            AssetBundleName = AssetBundleUtil.AssetPathToAssetBundleName(assetPath);
            AssetPath = assetPath;
        }

        public override bool Equals(object obj)
        {
            var other = (AssetNameSet) obj;
            return this == other;
        }

        public override int GetHashCode()
        {
            // Mixes both string hashes, so equal sets always hash alike.
            return AssetBundleName.GetHashCode() * 397 ^ AssetPath.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Path[{0}] Bundle[{1}]", AssetPath, AssetBundleName);
        }

        public static bool operator==(AssetNameSet lhs, AssetNameSet rhs)
        {
            return lhs.AssetBundleName == rhs.AssetBundleName && lhs.AssetPath == rhs.AssetPath;
        }

        public static bool operator !=(AssetNameSet lhs, AssetNameSet rhs)
        {
            return !(lhs == rhs);
        }
    }


    /// <summary>
    /// Caller-facing wrapper for one Handle. Dispose returns the handle only once, while IsLoaded,
    /// GetAsset and Clone keep working through the shared ref.
    /// </summary>
    class AssetHandle : IAssetHandle
    {
        Handle m_handle;
        readonly AssetRef m_assetRef;
        readonly AssetManager m_assetManager;

        public AssetHandle(Handle handle, AssetRef assetRef, AssetManager assetManager)
        {

            m_handle = handle;
            m_assetRef = assetRef;
            m_assetManager = assetManager;
        }

        public void ReleaseLoadedAssetBundle(DeleteMode deleteMode)
        {
            // Does nothing after Dispose, since m_handle is then null.
            if (m_handle == null || m_assetRef == null) return;

            m_assetRef.ReleaseLoadedAssetBundle(deleteMode);
        }

        public void Dispose(DeleteMode deleteMode = DeleteMode.Delay)
        {
            if (m_handle == null) return;
            
            m_assetManager.Return(m_handle, deleteMode);
            m_handle = null;
        }

        public bool IsLoaded
        {
            get { return m_assetRef.IsLoaded; }
        }

        public float LoadProgress
        {
            get
            {
                return IsLoaded ? 1f : m_assetRef.LoadProgress;
            }
        }

        public string AssetName
        {
            get { return m_assetRef.AssetNameSet.AssetPath; }
        }

        public string AssetBundleName
        {
            get { return m_assetRef.AssetNameSet.AssetBundleName; }
        }

        public T GetAsset<T>() where T : Object
        {
            return m_assetRef.GetAsset<T>();
        }

        /// <summary>
        /// The clone is an independent handle with its own reference and must be disposed
        /// separately.
        /// </summary>
        public IAssetHandle Clone()
        {
            return m_assetManager.CloneHandle(m_assetRef);
        }
    }
    

    class BoxFloat
    {
        public float V;

        public BoxFloat(float v)
        {
            V = v;
        }
    }
}
