/*
 * Drives the loading screen between levels as one coroutine. It frees held and pending assets,
 * sets up the loading UI, waits for a background image and a heap flush, and loads the level asset
 * bundle and the player and support assets. It then loads the next scene, plus an optional
 * additive level scene, and activates it last. m_progress is the only state shared with Update,
 * which pushes it to the UI each frame: up to 10 while bundles load, about 91 at most while scenes
 * load, then 100 just before activation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script {
	public class LoadingSceneScript : MonoBehaviour {
		private LoadingScene m_uiScene;
		private int m_progress;

		private void Awake()
		{
			m_progress = 0;
		}

		private void OnDestroy()
		{
			ReleaseLoadingUI();
		}

		private IEnumerator Start()
		{
			var engine = Engine.Engine.Instance;
			engine.AssetManager.ReleaseHoldedAssets();
			engine.AssetManager.FlushDeleteRequests();
			AssetBundleManager.FlushDeleteRequests(false);

			var uiContainer = GameObject.Find("UI Root_Loading").GetComponentInChildren<UIContainer>();
			uiContainer.SceneChange(UIContainer.SceneType.SceneLoading);
			m_uiScene = uiContainer.GetComponentInChildren<LoadingScene>();
			m_uiScene.setPercent(0);

			var mapTitle = MapTable.Get(engine.MapID);
			m_uiScene.setData(mapTitle != null ? mapTitle.MapName : string.Empty, string.Empty, 0);
			m_uiScene.InitRandomBackground();

			// The heap flush is started before the background wait so both run at once; the flush
			// is only checked once the background is done.
			AsyncOperation flushOp = AssetBundleUtil.FlushAssetsHeap();
			while (!m_uiScene.RandomBackgroundLoadIsDone())
				yield return null;

			while (!flushOp.isDone)
				yield return null;

			AssetBundleLoadLevelOperation assetBundleLoadOp = AssetBundleUtil.LoadLevelAssetBundle(engine.NextLevelName, engine.NextAddSceneName);
			{
				var holderIterator = engine.MyAssetHolder.CheckHoldMyPlayerAssets();
				while (holderIterator.MoveNext())
					yield return null;
			}

			engine.ActivateSupportGiveBirth();
			while (engine.SupportGiveBirthRepository.NowLoading)
				yield return null;

			while (engine.SupportSkillRepository.NowLoading)
				yield return null;

			// Progress grows by one per frame but is capped at 10, so this phase fills at most the
			// first tenth of the bar, however long the bundle takes.
			while (!assetBundleLoadOp.IsDone())
			{
				//로드가 끝나지 않으면 10까지만 증가하도록 하자.
				m_progress = Mathf.Min(10, m_progress + 1);
				yield return null;
			}
			m_progress = 10;

			// Must happen before the Single-mode scene load below, which would otherwise destroy
			// the loading UI and this object along with the old scene.
			SetLoadingUI_Immotal(m_uiScene.transform.root.gameObject, this.gameObject);

			bool hasLevelScene = false == string.IsNullOrEmpty(engine.NextAddSceneName);
			AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(Engine.Engine.Instance.NextLevelName, LoadSceneMode.Single);
			AsyncOperation levelAsyncOperation;
			// With an additive level scene, the base scene may activate as soon as it is ready
			// while the level scene is held back. Without one, the base scene itself is held back
			// until progress reaches 100.
			if (hasLevelScene)
			{
				asyncOperation.allowSceneActivation = true;
				levelAsyncOperation = SceneManager.LoadSceneAsync(Engine.Engine.Instance.NextAddSceneName, LoadSceneMode.Additive);
				levelAsyncOperation.allowSceneActivation = false;
			}
			else
			{
				asyncOperation.allowSceneActivation = false;
				levelAsyncOperation = null;
			}

			while (!AsyncIsDone(asyncOperation, levelAsyncOperation))
			{
				// The weights are 60 for the base scene and 30 for the level scene. For example,
				// both at 0.5 give 10 + 30 + 15 = 55, and both at 0.9 give 10 + 54 + 27 = 91.
				// Without a level scene, 0.9 gives 10 + 81 = 91.
				if (hasLevelScene)
					m_progress = 10 + Mathf.CeilToInt(asyncOperation.progress * 60) + Mathf.CeilToInt(levelAsyncOperation.progress * 30);
				else
					m_progress = 10 + Mathf.CeilToInt(asyncOperation.progress * 90);

				yield return null;
			}

			if (hasLevelScene)
			{
				m_progress = 100;
				AssetBundleManager.UnloadBgSceneAssetBundles(DeleteMode.Immidiate);
				AssetBundleManager.UnloadLevelSceneAssetBundles(DeleteMode.Delay);
				yield return null;
				levelAsyncOperation.allowSceneActivation = true;
			}
			else
			{
				m_progress = 100;
				AssetBundleManager.UnloadBgSceneAssetBundles(DeleteMode.Delay);
				yield return null;
				asyncOperation.allowSceneActivation = true;
			}
		}

		private static GameObject g_loadingUI = null, g_loadingScript = null;
		private static void SetLoadingUI_Immotal(GameObject loadingUi, GameObject loadingScript)
		{
			g_loadingUI = loadingUi;
			g_loadingScript = loadingScript;
			DontDestroyOnLoad(g_loadingUI);
			DontDestroyOnLoad(g_loadingScript);
		}

		public static void ReleaseLoadingUI()
		{
			if (g_loadingUI != null)
			{
				Destroy(g_loadingUI);
				g_loadingUI = null;
			}
			if (g_loadingScript != null)
			{
				Destroy(g_loadingScript);
				g_loadingScript = null;
			}
		}

		private void OnApplicationQuit()
		{
			if (Engine.Engine.Instance != null)
				Engine.Engine.Instance.ApplicationQuit();
		}

		private static bool AsyncIsDone(AsyncOperation operation)
		{
			// While allowSceneActivation is false, Unity stops a scene load at progress 0.9 and
			// isDone stays false, so reaching 0.9 counts as done.
			return operation.isDone ||
					operation.progress >= 0.9f;
		}

		private static bool AsyncIsDone(AsyncOperation bgOperation, AsyncOperation levelOperation)
		{
			bool bgOperationIsDone = bgOperation.isDone || bgOperation.progress >= 0.9f;
			bool levelOperationIsDone = null == levelOperation
										|| levelOperation.isDone
										|| levelOperation.progress >= 0.9f;
			return bgOperationIsDone && levelOperationIsDone;
		}

		private void Update()
		{
			Engine.Engine.Instance.AssetManager.Update(true);

			//왜 까지는 예외상황으로 로딩직후 출력한다면 게임 종료시 에러가 발생한다.
			if (m_uiScene != null)
				m_uiScene.setPercent(m_progress);
		}
	}
}
