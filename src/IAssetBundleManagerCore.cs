/*
 * Contract for an asset bundle backend. Asset and level loads return operation objects, which are
 * handed back to ReleaseAssetOperation with a DeleteMode. Scene bundle groups unload with Delay as
 * the default mode. Patching is split into a check operation and a download operation.
 */
using System;
using ResourceProcessScript;

public interface IAssetBundleManagerCore
{
    // 비동기 로딩
    // 일반 리소스 로딩 요청 요청
    AssetBundleLoadAssetOperation LoadAsset(
        string assetBundleName,
        string assetPath,
        Type type,
        LoadPolicy loadPolicy = LoadPolicy.AsyncAsset);

    /// <summary>
    /// Because op is passed by ref, an implementation can overwrite the caller's variable when
    /// releasing it.
    /// </summary>
    void ReleaseAssetOperation(ref AssetBundleLoadAssetOperation op, DeleteMode deleteMode);

    // 레벨 로딩 요청
    AssetBundleLoadLevelOperation LoadLevelAsset(bool managing, string levelName, string addLevelName = null);

    void UnloadSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay); //주의 신이벤트용 주의
    void UnloadLevelSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay);
    void UnloadBgSceneAssetBundles(DeleteMode deleteMode = DeleteMode.Delay);

    void UnloadAssetBundle(string assetBundleName, DeleteMode deleteMode);

    // 패치 다운로드
    AssetBundlePatchCheckOperation PatchCheckOperation(WWWQuery wwwQuery = null);
    /// <summary>
    /// needDownloadBytes is a long, so totals above int's 2,147,483,647 bytes fit.
    /// </summary>
    AssetBundlePatchOperation PatchAssetBundles(string[] downloadAssetBundles, long needDownloadBytes, WWWQuery wwwQuery = null);

    AssetBundleManager.CoreType GetCoreType();

    void LoadAllAssetBundles();

    void ClearCore(); // 전부삭제.
    void DestroyCore();

    void ForceUpdate();

    //prob. iOS(Metal) 에서만 사용하고싶은 메서드임. 이름이 좋로곳도 어쩔수없지.
    void FlushDeleteRequests(bool unloadAllLoadedAsset);
}
