using UnityEngine;

// 에셋 단일. Sync, Async모두 공통으로 사용할 수 있는 에셋번들 로더.
public interface IAssetHandle
{
    /// <summary>
    /// Here Object is UnityEngine.Object, since only UnityEngine is imported.
    /// </summary>
    void ReleaseLoadedAssetBundle(DeleteMode deleteMode);

    /// <summary>
    /// Disposal defaults to DeleteMode.Delay.
    /// </summary>
    void Dispose(DeleteMode deleteMode = DeleteMode.Delay);

    bool IsLoaded { get; }
    float LoadProgress { get; }
    string AssetName { get; }
    string AssetBundleName { get; }

    T GetAsset<T>() where T : Object;

    /// <summary>
    /// Returns a new handle rather than the same instance.
    /// </summary>
    IAssetHandle Clone();
}
