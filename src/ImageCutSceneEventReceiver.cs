/*
 * Plays a prefab cutscene that is loaded asynchronously from an asset bundle and shown under the
 * UI container. While it runs it locks user control, battle, damage, character marks, speech
 * bubbles and the move indicator, and fades the game audio down. A play event moves the state from
 * Stop to RequestLoad. Update polls the load and instantiates the prefab, then moves to Play and
 * counts time toward the optional break and destroy times. Break removes the cutscene early and
 * fires the break sockets. Stop releases every lock, fades audio back up and fires the end
 * sockets. The component stays disabled except between a play event and the end of the fade back
 * up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using ResourceProcessScript;

using ResourceProcessScript;

public class ImageCutSceneEventReceiver : AbstractTriggerEventReceiver, IEventReceiverContainer
{
	private const string PlayEventName = "play";
	private const string StopEventName = "stop";
	private const string BreakEventName = "break";

	/// <summary>
	/// Volume fraction changed per second of engine time, so a full fade from 1 to 0, or back,
	/// takes 2 seconds.
	/// </summary>
	private const float m_changeVolumePerSec = 0.5f;

	private enum State
	{
		Stop,
		RequestLoad,
		Play,
	}

	public GameObject m_background;

    [AssetBundlePath(typeof(GameObject))]
    public string m_asset;

	/// <summary>
	/// Zero or a negative value turns off the timed break, because TryBreak needs 0 &lt;
	/// m_breakTime. The same rule applies to m_destroyTime in TryStop.
	/// </summary>
	public float m_breakTime = -1f;
	public float m_destroyTime = -1f;
	/// <summary>
	/// Seconds spent in RequestLoad before the prefab may be instantiated, even when the asset
	/// finished loading earlier.
	/// </summary>
	public float m_preloadDelay = 0f;

	public bool m_enableSkip = true;
	public float m_skipButtonDelay = 1.0f;

	public EventReceiveSocket[] m_breakSockets = new EventReceiveSocket[0];
	public EventReceiveSocket[] m_endSockets = new EventReceiveSocket[0];

	/// <summary>
	/// In RequestLoad this counts time since the play event. It is reset on entering Play and then
	/// counts time since the cutscene appeared.
	/// </summary>
	private float m_elapsedTime = 0f;
	/// <summary>
	/// Makes the timed break fire at most once per Play.
	/// </summary>
	private bool m_breakTimeFired = false;
	private IAssetHandle m_assetHandle;

	private GameObject m_instance;
	private GameObject m_backgroundInstance;

	private Handle m_haltUserControlHandle = null;
	private Handle m_haltBattleHandle = null;
	private Handle m_noDamageHandle = null;
	private Handle m_hideCharacterMarkHandle = null;
	private Handle m_hideCharacterSpeechBubbleHandle = null;
	private Handle m_indicatorHideHandle = null;

	private State m_state = State.Stop;
	private float m_currentAudioVolume = 1.0f;
	private float m_targetAudioVolume = 1.0f;

	protected override void AwakeImpl()
	{
		// Update stays off until a play event, so the fade and state polling cost nothing while
		// idle.
		enabled = false;
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == PlayEventName)
		{
			// Stop runs first so a repeated play releases the previous run's locks and instance
			// and fires its end sockets. It returns early if nothing is running.
			Stop();
			// The background is created before the asset path check, so it appears even when no
			// path resolves.
			CreateBackground();

			string urlID = AssetBundleUtil.GetAssetPathLegacy(m_asset);
			if (string.IsNullOrEmpty(urlID) == false)
			{
				enabled = true;
				CreateHandles();
				StartVolumeOff();

				m_state = State.RequestLoad;
				m_elapsedTime = 0f;
				// The load is asynchronous. TryPlay polls IsLoaded each frame until the handle
				// reports the asset ready.
				m_assetHandle = Engine.Instance.AssetManager.Get(urlID, typeof(GameObject), LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
			}
		}
		else if (EventNames[eventIndex] == StopEventName)
		{
			Stop();
		}
		else if (EventNames[eventIndex] == BreakEventName)
		{
			Break();
		}
	}

	private void Break()
	{
		// Break does not release the halt handles, so destroy time or a stop event still has to end
		// the cutscene. A break while loading drops the load and goes on in Play as broken there, its
		// destroy time counted from the break.
		DestoryInstanceAndSkip();
		if (m_state == State.RequestLoad)
		{
			m_state = State.Play;
			m_elapsedTime = 0f;
			m_breakTimeFired = true;
		}

		for (int i = 0; i < m_breakSockets.Length; ++i)
		{
			m_breakSockets[i].Activate(Engine.Instance.Player, this.gameObject);
		}
	}

	private void DestoryInstanceAndSkip()
	{
		// Releasing the handle here also drops a load that is still in progress.
		ReleaseAssetHandle();

		if (m_instance != null)
		{
			GameObject.Destroy(m_instance);
			m_instance = null;
		}

		// The skip dialog is only created when m_enableSkip is set, so it is only destroyed under
		// the same flag.
		if (m_enableSkip)
			Engine.Instance.UIContainer.DestroySkipButtonDialog();
	}

	private void StartVolumeOff()
	{
		m_targetAudioVolume = 0f;
	}

	private void StartVolumeOn()
	{
		m_targetAudioVolume = 1f;
	}

	private void CreateBackground()
	{
		DestroyBackground();

		if (m_background == null)
			return;

		m_backgroundInstance = GameObject.Instantiate(m_background) as GameObject;
	}

	private void DestroyBackground()
	{
		if (m_backgroundInstance == null)
			return;

		GameObject.Destroy(m_backgroundInstance);
	}

	private void CreateHandles()
	{
		// Any earlier locks are released first so that repeated plays do not stack locks.
		DestoryHandles();

		m_haltUserControlHandle = Engine.Instance.UserControlHalt.LockHalt();
		m_haltBattleHandle = Engine.Instance.BattleHalt.LockHalt();
		m_noDamageHandle = Engine.Instance.NoDamage.LockHalt();
		m_hideCharacterMarkHandle = Engine.Instance.HideCharacterMark.LockHalt();
		m_hideCharacterSpeechBubbleHandle = Engine.Instance.HideCharacterSpeechBubble.LockHalt();
		// The indicator is only hidden when a combat HUD exists. DestoryHandles checks for the HUD
		// again before unlocking.
		if (Engine.Instance.UIContainer.CombatHUDScene != null)
			m_indicatorHideHandle = Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.LockHide();
	}

	private void DestoryHandles()
	{
		if (m_haltUserControlHandle != null)
		{
			Engine.Instance.UserControlHalt.UnlockHalt(m_haltUserControlHandle);
			m_haltUserControlHandle = null;
		}

		if (m_haltBattleHandle != null)
		{
			Engine.Instance.BattleHalt.UnlockHalt(m_haltBattleHandle);
			m_haltBattleHandle = null;
		}

		if (m_noDamageHandle != null)
		{
			Engine.Instance.NoDamage.UnlockHalt(m_noDamageHandle);
			m_noDamageHandle = null;
		}

		if (m_hideCharacterMarkHandle != null)
		{
			Engine.Instance.HideCharacterMark.UnlockHalt(m_hideCharacterMarkHandle);
			m_hideCharacterMarkHandle = null;
		}

		if (m_hideCharacterSpeechBubbleHandle != null)
		{
			Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(m_hideCharacterSpeechBubbleHandle);
			m_hideCharacterSpeechBubbleHandle = null;
		}

		if (m_indicatorHideHandle != null && Engine.Instance.UIContainer.CombatHUDScene != null)
		{
			Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.UnlockHide(m_indicatorHideHandle);
		}
	}

	private void ReleaseAssetHandle()
	{
		if (m_assetHandle == null)
			return;
		// The asset was requested with delayed deletion, but releasing it here asks for immediate
		// deletion.
		m_assetHandle.Dispose(DeleteMode.Immidiate);
		m_assetHandle = null;
	}

	private void Update()
	{
		UpdateAudioVolume();

		UpdateState();
	}

	private void UpdateAudioVolume()
	{
		if (m_currentAudioVolume == m_targetAudioVolume)
		{
			return;
		}

		// The direction is chosen by state, not by target. Volume falls while loading or playing
		// and rises in Stop. At 60 frames per second each step is about 0.5 × 0.0167 ≈ 0.008.
		if (m_state == State.RequestLoad || m_state == State.Play)
		{
			m_currentAudioVolume -= m_changeVolumePerSec * Engine.Instance.DeltaTime;
			if (m_currentAudioVolume <= m_targetAudioVolume)
			{
				m_currentAudioVolume = m_targetAudioVolume;
			}
		}
		else
		{
			m_currentAudioVolume += m_changeVolumePerSec * Engine.Instance.DeltaTime;
			if (m_currentAudioVolume >= m_targetAudioVolume)
			{
				m_currentAudioVolume = m_targetAudioVolume;
				// The fade back up is the last work after Stop, so reaching full volume turns
				// Update off again.
				enabled = false;
			}
		}

		// The fade factor scales the player's option volumes. The Etc channel uses the BGM option
		// value.
		Util.SetBgmSoundVolume(Engine.Instance.AudioController, m_currentAudioVolume * Options.BgmSoundVolume);
		Util.SetBgmSoundVolume(Engine.Instance.AdditionalAudioController, m_currentAudioVolume * Options.BgmSoundVolume);
		Util.SetEtcSoundVolume(Engine.Instance.AudioController, m_currentAudioVolume * Options.BgmSoundVolume);
		Util.SetEtcSoundVolume(Engine.Instance.AdditionalAudioController, m_currentAudioVolume * Options.BgmSoundVolume);
		Util.SetSfxSoundVolume(Engine.Instance.AudioController, m_currentAudioVolume * Options.SfxSoundVolume);
		Util.SetSfxSoundVolume(Engine.Instance.AdditionalAudioController, m_currentAudioVolume * Options.SfxSoundVolume);
	}

	private void UpdateState()
	{
		switch (m_state)
		{
		case State.RequestLoad:
			TryPlay();
			break;
		case State.Play:
			// Time advances before both checks, so one frame can both trigger the break and then
			// reach the destroy time.
			m_elapsedTime += Engine.Instance.DeltaTime;
			TryBreak();
			TryStop();
			break;
		case State.Stop:
			break;
		default:
			break;
		}
	}

	private void TryPlay()
	{
		if (m_state != State.RequestLoad)
			return;

		if (m_instance != null)
			return;

		// Example: with m_preloadDelay 1.5 and a load that ends at 0.4 s, the prefab appears on
		// the first frame at or after 1.5 s.
		m_elapsedTime += Engine.Instance.DeltaTime;
		if (m_elapsedTime < m_preloadDelay)
			return;

		if (m_assetHandle == null || m_assetHandle.IsLoaded == false)
			return;

		m_instance = GameObject.Instantiate(m_assetHandle.GetAsset<GameObject>()) as GameObject;
		// Parenting under the UI container can change the instance's scale, so the scale is set
		// back to one.
		m_instance.transform.parent = Engine.Instance.UIContainer.transform;
		m_instance.transform.localScale = Vector3.one;

		// The handle is no longer needed once the prefab has been copied into the scene.
		ReleaseAssetHandle();

		if (m_enableSkip)
			Engine.Instance.UIContainer.CreateSkipButtonDialog(Stop, m_skipButtonDelay, true);

		m_state = State.Play;
		// Break and destroy times are measured from the moment the cutscene appears, not from the
		// play event.
		m_elapsedTime = 0f;
		m_breakTimeFired = false;
	}

	private void TryBreak()
	{
		if (m_state != State.Play)
			return;

		// Example: with m_breakTime 3, the break fires on the first Play frame where elapsed time
		// reaches 3. A manual break has already set the flag, which blocks this path.
		if (m_breakTimeFired == false && 0 < m_breakTime && m_breakTime <= m_elapsedTime)
		{
			m_breakTimeFired = true;
			Break();
		}
	}

	private void TryStop()
	{
		if (m_state != State.Play)
		{
			return;
		}

		// With m_destroyTime at zero or below, only a stop event or the skip button ends the
		// cutscene.
		if (0 < m_destroyTime && m_destroyTime <= m_elapsedTime)
		{
			Stop();
		}
	}

	private void Stop()
	{
		// The early return makes Stop safe to call twice, so the end sockets fire once per run.
		if (m_state == State.Stop)
			return;

		DestroyBackground();

		// Update is left enabled. In Stop state it raises the volume until it reaches 1 and then
		// disables itself.
		StartVolumeOn();
		DestoryHandles();
		DestoryInstanceAndSkip();

		m_state = State.Stop;

		for (int i = 0; i < m_endSockets.Length; ++i)
		{
			m_endSockets[i].Activate(Engine.Instance.Player, this.gameObject);
		}
	}

	void OnDestroy()
	{
		DestroyBackground();
		DestoryHandles();
		DestoryInstanceAndSkip();

		// Full option volumes are restored directly, because the fade in Update can no longer run
		// once the object is destroyed.
		Util.SetBgmSoundVolume(Engine.Instance.AudioController, Options.BgmSoundVolume);
		Util.SetBgmSoundVolume(Engine.Instance.AdditionalAudioController, Options.BgmSoundVolume);
		Util.SetEtcSoundVolume(Engine.Instance.AudioController, Options.BgmSoundVolume);
		Util.SetEtcSoundVolume(Engine.Instance.AdditionalAudioController, Options.BgmSoundVolume);
		Util.SetSfxSoundVolume(Engine.Instance.AudioController, Options.SfxSoundVolume);
		Util.SetSfxSoundVolume(Engine.Instance.AdditionalAudioController, Options.SfxSoundVolume);
	}

	protected override string[] GetEventNames()
	{
		// The order gives the event indices that TriggerActivate compares through EventNames.
		return new string[] { PlayEventName, StopEventName, BreakEventName };
	}

	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			// Each socket array is exposed with a label so that container tooling can list and
			// clean it.
			yield return new KeyValuePair<string, EventReceiveSocket[]>("ImageCutscene End", m_endSockets);
			yield return new KeyValuePair<string, EventReceiveSocket[]>("ImageCutscene Break", m_breakSockets);
		}
	}

    public void EventReceiverSocketsCleaning()
    {
        // Cleaning may return a new array, so the fields are reassigned.
        if (m_endSockets != null)
        {
            m_endSockets = EventReceiverSocketsCleaner.Cleaning(m_endSockets);
        }

        if (m_breakSockets != null)
        {
            m_breakSockets = EventReceiverSocketsCleaner.Cleaning(m_breakSockets);
        }
    }
}
