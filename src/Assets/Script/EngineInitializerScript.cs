/*
 * Brings up the engine singleton and its companions: the asset bundle core, the loading scene,
 * options, stored local data, the server connector, the data manager, the data version object and
 * the table set. InitEngine does this in one blocking call, while InitEngineCoroutine spreads it
 * over frames and reports progress to a LoadingScene. When the engine already exists, both paths
 * only make sure the data manager and server connector exist before Engine.Initialize. ClearAll
 * undoes part of the setup by destroying the data version and blood decal objects and clearing the
 * tables.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using ResourceProcessScript;

using ResourceProcessScript;

namespace Assets.Script
{
    public class EngineInitializerScript : MonoBehaviour
    {
        [AssetBundlePath(typeof(TableSet))]
        public string m_tableSetPrefab;
        public GameObject m_serverConnector;
        public GameObject m_dataVersion;
        public DummyStartInfo m_dummyStartInfo;

        /// <summary>
        /// The steps in the coroutine path add up to 100: 1 at start, 10 after the server
        /// connector, 30 for the data manager, 1 after the data version and 58 for the tables.
        /// </summary>
        private const int InitPercent = 1;
        private const int OnlyDataManagerLoadingPercent = 30;
        private const int OnlyVersionLoadingPercent = 1;
        private const int OnlyTableLoadingPercent = 58;
        private const int OnlyServerConnectorLoadingPercent = 10;

        public int LoadingPercent { get; private set; }

        /// <summary>
        /// Returns the creation operation only when no core exists yet; null means there is nothing
        /// to wait for.
        /// </summary>
        private static AssetBundleLoadOperation SetAssetBundleManagerCore()
        {
            if (AssetBundleManager.Core == null)
            {
                return AssetBundleManagerCoreCreator.CreateCore();
            }
            return null;
        }

        private void ShowCurrentDataLoading(LoadingScene loadingScene)
        {
            loadingScene.setPercent(LoadingPercent);
        }

        /// <summary>
        /// Blocking version: each while loop spins without yielding until its operation is done,
        /// and the table set loads with LoadPolicy.Block.
        /// </summary>
        public void InitEngine()
        {
            var createEngine = Assets.Script.Engine.Engine.Instance == null;
            if (createEngine)
            {
                var op = SetAssetBundleManagerCore();
                if (op != null)
                {
                    while (!op.IsDone()) { }
                }

                var loadingSceneOp = AssetBundleUtil.LoadUnmanagingLevelAssetBundle("SceneLoading");
                if (loadingSceneOp != null)
                {
                    while (!loadingSceneOp.IsDone()) { }
                }

                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Engine.Engine.Create();
                Options.LoadFromData();
                BlockUsers.LoadFromData();
                LocalDataContainer.LoadFormData();
                CreateServerConnector();
                InstantiateDataManager();
                Instantiate(m_dataVersion);
                LoadTableSet();
            }
            else
            {
                InstantiateDataManager();
                CreateServerConnector();
            }
            // Initialize runs on both branches, while Options.Apply runs only when this call
            // created the engine.
            Engine.Engine.Initialize(true);

            if (createEngine)
            {
                Options.Apply();
            }
        }

        private void LoadTableSet()
        {
            var tableSetHandle = AssetBundleUtil.GetAssetHandle<TableSet>(m_tableSetPrefab, LoadPolicy.Block);
            var go = tableSetHandle.GetAsset<GameObject>();
            if (go == null)
            {
                Debug.LogError("Table Set Object is not exist.");
                return;
            }
            var tableSet = go.GetComponent<TableSet>();
            if (tableSet == null)
            {
                Debug.LogError("Table Set is not exist.");
                return;
            }
            tableSet.Load();
            tableSetHandle.Dispose();
        }

        /// <summary>
        /// Creates the connector at most once per engine, and the Engine instance must already
        /// exist.
        /// </summary>
        private void CreateServerConnector()
        {
            if (Engine.Engine.Instance.ServerConnector != null)
            {
                return;
            }
            var go = (GameObject)Instantiate(m_serverConnector);
            Engine.Engine.Instance.ServerConnector = go.GetComponent<ServerConnectorScript>();
        }

        /// <summary>
        /// Loads the data manager prefab, instantiates it, keeps it across scene loads and
        /// registers it, and returns early if one is already registered.
        /// </summary>
        private void InstantiateDataManager()
        {
            if (Engine.Engine.Instance.DataManager != null)
            {
                return;
            }

            var assetBundle = AssetBundleUtil.GetAssetHandle<GameObject>(Engine.Engine.PrefabDataManager, LoadPolicy.Block);
            var asset = assetBundle.GetAsset<GameObject>();
            var go = (GameObject)Instantiate(asset);
            DontDestroyOnLoad(go);

            var dataManager = go.GetComponent<DataManager>();
            Engine.Engine.Instance.SetDataManager(dataManager);

            assetBundle.Dispose();
        }

        /// <summary>
        /// The table set handle is requested with AsyncAll early, before options, connector and
        /// data manager, and is only awaited in LoadTableSetCoroutine, so its loading overlaps
        /// those steps. The nested iterators are driven by hand so the percentage can be shown
        /// after each of their steps.
        /// </summary>
        public IEnumerator InitEngineCoroutine(UIContainer uiContainer)
        {
            LoadingPercent = 0;

            var loadingScene = uiContainer.GetComponentInChildren<LoadingScene>();
            var createEngine = Assets.Script.Engine.Engine.Instance == null;
            if (createEngine)
            {
                loadingScene.setData(SystemMessage.Get(SystemMessage.Key.Engine_Loading), string.Empty, 0);
                loadingScene.setPercent(0);

                var op = SetAssetBundleManagerCore();
                if (op != null)
                {
                    while (!op.IsDone()) { yield return null; }
                }

                var loadingSceneOp = AssetBundleUtil.LoadUnmanagingLevelAssetBundle("SceneLoading");
                if (loadingSceneOp != null)
                {
                    while (!loadingSceneOp.IsDone()) { yield return null; }
                }
                // The short pause comes after the loading scene bundle is ready and before the
                // first progress update.
                yield return new WaitForSeconds(0.5f);
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                ++LoadingPercent;
                ShowCurrentDataLoading(loadingScene);
                yield return null;

                Assets.Script.Engine.Engine.Create();
                var tableSetHandle = AssetBundleUtil.GetAssetHandle<TableSet>(m_tableSetPrefab, LoadPolicy.AsyncAll);
                Options.LoadFromData();
                BlockUsers.LoadFromData();
                LocalDataContainer.LoadFormData();
                CreateServerConnector();

                LoadingPercent += OnlyServerConnectorLoadingPercent;
                ShowCurrentDataLoading(loadingScene);
                yield return null;

                var iterator = InstantiateDataManagerCoroutine();
                while (iterator.MoveNext())
                {
                    ShowCurrentDataLoading(loadingScene);
                    yield return null;
                }
                Instantiate(m_dataVersion);

                ++LoadingPercent;
                ShowCurrentDataLoading(loadingScene);
                yield return null;

                var tableIterator = LoadTableSetCoroutine(tableSetHandle);
                while (tableIterator.MoveNext())
                {
                    ShowCurrentDataLoading(loadingScene);
                    yield return null;
                }
            }
            else
            {
                InstantiateDataManager();
                CreateServerConnector();
            }

            LoadingPercent = 100;
            ShowCurrentDataLoading(loadingScene);

            Assets.Script.Engine.Engine.Initialize(false);
            // IsRegularStart is set only on this path, not by InitEngine.
            Assets.Script.Engine.Engine.Instance.IsRegularStart = true;

            if (createEngine)
            {
                Options.Apply();
            }
        }

        /// <summary>
        /// Waits for the handle, then maps the table set's load progress onto the 58-point share;
        /// for example, a LoadedCount of 60 gives floor(60 / 121 × 58) = 28 points on top of the
        /// starting value. The full share is added at the end whatever the last count was.
        /// </summary>
        private IEnumerator LoadTableSetCoroutine(IAssetHandle tableSetHandle)
        {
            while (!tableSetHandle.IsLoaded)
            {
                yield return null;
            }

            var go = tableSetHandle.GetAsset<GameObject>();
            if (go == null)
            {
                Debug.LogError("Table Set Object is not exist.");
                yield break;
            }
            var tableSet = go.GetComponent<TableSet>();
            if (tableSet == null)
            {
                Debug.LogError("Table Set is not exist.");
                yield break;
            }

            var beforePercent = LoadingPercent;
            var iterator = tableSet.LoadCoroutine();
            while (iterator.MoveNext())
            {
                var tableProgress = tableSet.LoadedCount/121f;
                LoadingPercent = beforePercent + Mathf.FloorToInt(tableProgress*OnlyTableLoadingPercent);
                yield return null;
            }
            LoadingPercent = beforePercent + OnlyTableLoadingPercent;
            tableSetHandle.Dispose();
        }

        /// <summary>
        /// Coroutine form of the data manager setup: it loads a scene bundle, adds that scene on
        /// top of the current one, takes its DataManager, keeps it across scene loads, then unloads
        /// the scene and its bundle. It adds up to 30 points in proportion to the scene load
        /// progress.
        /// </summary>
        private IEnumerator InstantiateDataManagerCoroutine()
        {
            if (Engine.Engine.Instance.DataManager != null)
            {
                yield break;
            }

            var assetBundleOperation = AssetBundleUtil.LoadUnmanagingLevelAssetBundle(Engine.Engine.SceneDataManager);
            if (assetBundleOperation == null)
            {
                yield break;
            }

            while (!assetBundleOperation.IsDone())
            {
                yield return null;
            }

            var beforePercent = LoadingPercent;
            var asyncOperation = SceneManager.LoadSceneAsync(Engine.Engine.SceneDataManager, LoadSceneMode.Additive);
            while (!asyncOperation.isDone)
            {
                LoadingPercent = beforePercent + Mathf.FloorToInt(asyncOperation.progress*OnlyDataManagerLoadingPercent);
                yield return null;
            }
            // The lookup runs while the additive scene is still loaded, and the object is kept
            // alive before the scene is unloaded.
            var dataManager = FindObjectOfType<DataManager>();
            DontDestroyOnLoad(dataManager);

            Engine.Engine.Instance.SetDataManager(dataManager);
            SceneManager.UnloadScene(Engine.Engine.SceneDataManager);
            AssetBundleManager.UnsafeUnloadAsset(Engine.Engine.SceneDataManager, DeleteMode.Immidiate);
            LoadingPercent = beforePercent + OnlyDataManagerLoadingPercent;
        }

        public void TryDummyStarter()
        {
            m_dummyStartInfo.Try();
        }

        /// <summary>
        /// Finds each object by type and destroys its whole GameObject when present; a missing
        /// object is skipped.
        /// </summary>
        public static void ClearAll()
        {
            var dataVersion = FindObjectOfType<DataVersion>();
            if (dataVersion != null)
            {
                Destroy(dataVersion.gameObject);
            }
            var bloodDecalMaker = FindObjectOfType<Engine.BloodDecal.BloodDecalMakerScript>();
            if (bloodDecalMaker != null)
            {
                Destroy(bloodDecalMaker.gameObject);
            }

            TableSet.Clear();
        }
    }
}
