// The offline start: a stage scene loaded first, as the engine's editor plays one. What the start would have done before
// any level (Config read, the bundle manager made from the patch folder's manifest, the loading scene's bundle) is done
// here over frames, the data manager prefab is the start's; then the scene: its SceneEntryScript makes the engine (not a
// regular start) and DummyStartInfo gives it the dummy network.
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    public static class OfflineStart
    {
        public static void Begin(string dataPath, string scene)
        {
            StartUp.Prepare(dataPath, dataPath);
            Config.LoadFromData();
            AssetBundleLoadOperation manifest = AssetBundleManagerCoreCreator.CreateCore();
            while (manifest != null && !manifest.IsDone())
                UnityEngine.Host.Step(1f / 30f);
            AssetBundleLoadLevelOperation loading = AssetBundleUtil.LoadUnmanagingLevelAssetBundle("SceneLoading");
            while (loading != null && !loading.IsDone())
                UnityEngine.Host.Step(1f / 30f);
            // The data manager SceneDataManager holds, as the prefab EngineInitializerScript instantiates.
            UnityEngine.Host.RegisterAsset("DataManager2", () =>
            {
                var manager = (Component)typeof(Scenes).GetMethod("BuildDataManager", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                return manager == null ? null : manager.gameObject;
            });
            UnityEngine.Host.LoadScene(scene);
        }
    }
}
