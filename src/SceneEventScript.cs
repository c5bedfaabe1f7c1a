/*
 * Plays a cut-scene from an asset bundle. PlayScene starts LoadPlayScene, which loads the bundle,
 * records the scene name, bundle operation and callback in static fields, then loads the scene
 * additively; OnComplete later unloads both and runs the callback. On the instance side, Start
 * fires the event sockets. CoPlayScene hides the main UI, rearranges the cameras and waits for
 * m_playSec, or until the player taps after m_cancelBlockSec. It then restores everything and
 * calls OnComplete.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using Assets;

public class SceneEventScript : MonoBehaviour
{
	/// <summary>
	/// 씬 이벤트 시작을 위한 트리거
	/// </summary>
	public EventReceiveSocket[] m_eventSockets;
	/// <summary>
	/// 씬 이벤트 취소(switch할 수 있다.)
	/// </summary>
	public EventReceiveSocket[] m_abortEventSockets;

	/// <summary>
	/// Total cut-scene length in seconds, counting the initial 0.2-second wait.
	/// </summary>
	public float	m_playSec = 7.5f;
	public float	m_cancelBlockSec = 1.0f;		// 씬이 연출되고 몇초후에 취소할 수 있는가 


	static AssetBundleLoadLevelOperation ms_assetBundleOperation;
	static string ms_sceneName;
	static System.Action ms_onComplete;

	public static void PlayScene(MonoBehaviour monoBehaviour, string sceneName, System.Action onComplete)
	{
		// Clears any earlier pending scene and callback without running them.
		ms_assetBundleOperation = null;
		ms_sceneName = string.Empty;
		ms_onComplete = null;

		if (Util.IsNullOrEmpty(sceneName))
		{
			// An empty scene name completes straight away with this onComplete.
			ms_onComplete = onComplete;
			OnComplete();
			return;
		}

		monoBehaviour.StartCoroutine(LoadPlayScene(sceneName, onComplete));
	}


	static System.Collections.IEnumerator LoadPlayScene(string sceneName, System.Action onComplete)
	{
		// Assetbundle을 로딩
		AssetBundleLoadLevelOperation assetBundleOperation = AssetBundleUtil.LoadUnmanagingLevelAssetBundle(sceneName);
		if (assetBundleOperation == null)
			yield break;

		// 완료될때까지 대기
		while (!assetBundleOperation.IsDone())
			yield return null;

		// Stored only once the bundle is ready, so an OnComplete before this point has no scene to
		// unload.
		ms_assetBundleOperation = assetBundleOperation;
		ms_sceneName = sceneName;
		ms_onComplete = onComplete;

		// Scene 로딩 (Additive)
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(ms_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		UIContainer camUI = Engine.Engine.Instance.UIContainer;
		camUI.MainUIVisibleState(false);
	}

	public static void OnComplete()
	{
		if (!Util.IsNullOrEmpty(ms_sceneName))
			UnityEngine.SceneManagement.SceneManager.UnloadScene(ms_sceneName);

		if (ms_assetBundleOperation != null)
			AssetBundleManager.UnsafeUnloadAsset(ms_sceneName, DeleteMode.Immidiate);

		if (ms_onComplete != null)
			ms_onComplete();

		ms_assetBundleOperation = null;
		ms_sceneName = string.Empty;
		ms_onComplete = null;
	}

	// Use this for initialization
	void Start ()
	{
		UIContainer camUI = Engine.Engine.Instance.UIContainer;
		camUI.MainUIVisibleState(false);

		foreach( var trigger in m_eventSockets )
			trigger.Activate( Engine.Engine.Instance.Player, gameObject );

		StartCoroutine( CoPlayScene() );
	}

	void OnDestroy()
	{
		// Includes inactive children, so every trigger receiver under this object leaves the
		// repository.
		foreach (var trigger in GetComponentsInChildren<AbstractTriggerEventReceiver>(true))
		{
			Engine.Engine.Instance.EventReceiverRepository.Remove(trigger.NetID);
		}
	}

	IEnumerator CoPlayScene()
	{
		AudioController.PauseMusic( 0.4f );

		yield return new WaitForSeconds( 0.2f );		// camera

		// StartCameraAnimation 이후 ScreenBlocking 을 사용하면 카메라 애니메이션이 흔들린다. 그래서 예외적으로 이렇게 처리
		Engine.Engine.Instance.UIContainer.BlockScreen(false, 0.0f, m_playSec + 1.0f);

		UIContainer camUI = Engine.Engine.Instance.UIContainer;
		camUI.MainUIVisibleState(false);

		Camera camShowWindow = null;
		int? camShowWindowCullingMask = null;
		var showWindow = FindObjectOfType<Assets.Script.ShowWindowScript>();
		if (showWindow != null)
		{
			camShowWindow = showWindow.GetComponent<Camera>();
			if (camShowWindow != null)
			{
				camShowWindowCullingMask = camShowWindow.cullingMask;
				// The saved mask is restored after playback; a mask of 0 plus disabling stops this
				// camera from drawing in the meantime.
				camShowWindow.cullingMask = 0;
				camShowWindow.enabled = false;
			}
		}

		Camera camMain = Camera.main;
		int? camMainCullingMask = null;
		if (camMain != null)
		{
			camMainCullingMask = camMain.cullingMask;
			// -1 sets every layer bit, so the main camera renders all layers during the scene.
			camMain.cullingMask = -1;
		}

		// Starts at 0.2 to count the wait above; with the defaults, skipping becomes possible 0.8
		// seconds after it.
		float curPlaySec = 0.2f;
		while (curPlaySec < m_playSec)
		{
			if (IsCancelScenePlay(curPlaySec, m_cancelBlockSec))
				break;

			curPlaySec += Engine.Engine.Instance.DeltaTime;
			yield return null;
		}

		if (m_abortEventSockets != null)
		{
			for (int i = 0; i < m_abortEventSockets.Length; ++i)
				m_abortEventSockets[i].Activate(Engine.Engine.Instance.Player, gameObject);
		}

		Engine.Engine.Instance.Camera.StopCameraAnimation();

		AudioController.UnpauseMusic( 0.0f );

		if (camMainCullingMask != null)
			camMain.cullingMask = camMainCullingMask.Value;

		if (camShowWindowCullingMask != null)
		{
			camShowWindow.cullingMask = camShowWindowCullingMask.Value;
			camShowWindow.enabled = true;
		}

		camUI.MainUIVisibleState(true);
		Engine.Engine.Instance.UIContainer.GetDimmer.enabled = false;
		OnComplete();
	}

	bool  IsCancelScenePlay(float curPlaySec, float blockCancelSec)
	{
		// No input cancels before blockCancelSec has passed.
		if (curPlaySec < blockCancelSec)
			return false;

		if (Util.IsEditor || Util.IsStandalone)
		{
			for (int i = 0; i < 3; ++i)
			{
				// Checks the left, right and middle buttons; only the frame in which a button goes
				// down counts.
				if (Input.GetMouseButtonDown(i))
					return true;
			}

			return false;
		}

		// On other platforms, any touch currently on the screen cancels.
		return Input.touchCount > 0;
	}
}
