/*
 * Fires linked event receivers when a player creature enters the trigger's collider. Area types
 * fire on entry. The other types swap a pick effect while a creature is inside. Awake turns the
 * inspector cut-scene data into receiver components, appends sockets for them and registers the
 * trigger. Activation is either sent to the game server as a request, limited to one every half
 * second, or run at once through ForceInteraction. ForceInteraction accepts only a count above
 * m_activateCount, stores it, and calls Activate or DeActivate on every socket according to
 * IsActivated. Mandatory triggers also make players walk to them automatically while the trigger
 * is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;

using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;

/// <summary>
/// イベント発動用スクリプト
/// </summary>
public class TriggerScript : NetIDScript, IEventReceiverContainer, ITriggerInteraction
{
	/// <summary>
	/// 一度の押下を認める時間(単位秒)
	/// </summary>
	private const float PacketSendDelayTime = 0.5f;

	/// <summary>
	/// 発動タイプ
	/// </summary>
	public ActivateType m_activateType;

	/// <summary>
	/// エリア系の接触判定を取るコライダ
	/// </summary>
	public Collider m_areaCollider;

	/// <summary>
	/// アルセレと冥護のオーブの接触でも発動するかどうか
	/// </summary>
	public bool m_checkArchmageOrb;

	/// <summary>
	/// ボタン系の選択判定判定を取るコライダ
	/// </summary>
	[When("m_activateType", typeof(ActivateType), true, new int[] { (int)ActivateType.AreaOnce, (int)ActivateType.AreaDuplicate })]
	public Collider m_pickCollider;

	/// <summary>
	/// 発動時SE
	/// </summary>
	public string m_activateAudioID;

	/// <summary>
	/// 解除時SE
	/// </summary>
	public string m_deActivateAudioID;

	/// <summary>
	/// カットシーンを表示するかどうか
	/// </summary>
	public bool m_enableCameraCutScene;
	
	/// <summary>
	/// Read only when m_enableCameraCutScene is set. CreateCameraCutScene also ignores it when its
	/// clip is null.
	/// </summary>
	[When("m_enableCameraCutScene", true)]
	public CameraCutScene m_cameraCutScene;

	/// <summary>
	/// ボタン上のレディエフェクトプレハブ
	/// </summary>
	[When("m_activateType", typeof(ActivateType), true, new int[] { (int)ActivateType.AreaOnce, (int)ActivateType.AreaDuplicate })]
	public GameObject m_pickReadyEffectPrefab;

	/// <summary>
	/// ボタン上のアクティブエフェクト
	/// </summary>
	[When("m_activateType", typeof(ActivateType), true, new int[] { (int)ActivateType.AreaOnce, (int)ActivateType.AreaDuplicate })]
	public GameObject m_pickActiveEffectPrefab;

	/// <summary>
	/// 必須トリガー（他者から見ても行なわなければならないトリガー）か
	/// </summary>
	public bool m_mandatory;
	
	/// <summary>
	/// ピック時の生成エフェクト
	/// </summary>
	private GameObject m_pickEffect;

	/// <summary>
	/// キャラクターアニメ終了後TeamMemberをWarpさせるかどうか
	/// </summary>
	public bool m_warpTeamMembers;

	/// <summary>
	/// 発動すられた回数
	/// </summary>
	private int m_activateCount;

	/// <summary>
	/// 発動してからかかる時間
	/// </summary>
	[When("m_activateType", typeof(ActivateType), true, new int[] { (int)ActivateType.AreaOnce, (int)ActivateType.AreaDuplicate })]
	public float m_activateWaitTime = 1.0f;

	/// <summary>
	/// Toggle解除してからかかる時間
	/// </summary>
	[When("m_activateType", (int)ActivateType.Toggle)]
	public float m_deActivateWaitTime = 1.0f;

	/// <summary>
	/// 次の発動までに残っている時間
	/// </summary>
	private float m_remainActivateWaitTime;

	/// <summary>
	/// コライダ内にいるプレイヤーを数える
	/// </summary>
	private int m_enterCount;

	/// <summary>
	/// クライアントサーバー間でパケットを送り合いすぎないための変数
	/// </summary>
	private float m_packetSendRemainTime;


	#region Inspector

	/// <summary>
	/// 全キャラクター系CS情報
	/// </summary>
	public CutSceneTarget[] m_cutSceneTargets = new CutSceneTarget[0];

	/// <summary>
	/// 発動とともに送るEventID情報
	/// </summary>
	public EventReceiveSocket[] m_receiveSockets = new EventReceiveSocket[0];

	/// <summary>
	/// Area types activate when a creature enters. ButtonOnce, ButtonDuplicate and Toggle only swap
	/// the pick effect on entry and exit. AreaOnce and ButtonOnce ignore exits, and after an
	/// immediate activation they switch themselves off. Toggle turns on and off by the parity of
	/// the activation count.
	/// </summary>
	public enum ActivateType
	{
		AreaOnce,
		AreaDuplicate,
		ButtonOnce,
		ButtonDuplicate,
		Toggle,
	}

	/// <summary>
	/// キャラクタ用？
	/// </summary>
	[Serializable]
	public class CutSceneTarget
	{
		/// <summary>
		/// Inspector data for one creature cut-scene element. Awake copies these values into a
		/// CreatureCutSceneEventReceiver.Element, so assigning new values afterwards does not reach
		/// the receiver.
		/// </summary>
		public float delay;
		
		public bool m_isMySelf;

		[When("m_isMySelf", false)]
		public CreatureScript target;

		[When("m_isMySelf", false)]
		public int lockNetID = NetID.Invalid.RawValue;

		public bool m_multipleAnimation;

		[When("m_multipleAnimation", false)]
		public string animationName;

		[When("m_multipleAnimation", true)]
		public string[] animationNames;

		/// <summary>
		/// モーションの指定再生時間を指定する
		/// </summary>
		public bool m_forceLifeTime;

		[When("m_forceLifeTime", true)]
		public float m_lifeTime = 1.0f;

		public float m_moveSpeedPerSec;

		/// <summary>
		/// 対象への移動の際の目的地
		/// </summary>
		public DummyTargetScript m_transformTarget;

		/// <summary>
		/// 対象を動かした後に対象を戻す場合
		/// </summary>
		public bool m_restoreTransform;

		public bool m_pinRotation = false;

		[When("m_pinRotation", true)]
		public float m_pinRotationAngle = 0.0f;

		public bool m_stopQuake = true;
		
		/// <summary>
		/// キャラクター回転時の挙動
		/// </summary>
		public Turn m_navAgentStateOnActing;

		/// <summary>
		/// CS終了後にキャラクターの挙動を変更
		/// </summary>
		public Turn m_navAgentStateOnEnd;
		
		public bool m_haltUserControl;
		public bool m_haltBattle = false;
		public bool m_noDamage = false;

		
		public bool m_characterMarkEnabled;

		public bool m_hideEternalEffect;

		public bool m_enableAvodiance = true;

		public bool m_animationCrossFade = true;
	}

	/// <summary>
	/// カメラ用？
	/// </summary>
	[Serializable]
	public class CameraCutScene
	{
		/// <summary>
		/// Inspector data for the camera cut scene. CreateCameraCutScene copies it field by field
		/// into a CameraCutSceneEventReceiver during Awake.
		/// </summary>
		public float delay = 0.0f;

		public float followTargetTime = -1.0f;

		public float interpolationTime = 0;

		public float m_returnTime = 0;
		public AnimationClip m_clip;

		public string m_audioID;

		public bool m_isMySelf;

		[When("m_isMySelf", false)]
		public CreatureScript target;

		public DummyTargetScript dummyTarget = null;

		public string m_targetBoneName = string.Empty;
		
		public bool m_bossDirectionEnabled;
		[When("m_bossDirectionEnabled", true)]
		public CameraCutSceneEventReceiver.BossDirectionData m_bossDirectionData = null;

		public bool haltUserControl = false;
		public bool haltBattle = false;
		public bool noDamage = false;

		public bool m_stopQuake = true;

		public bool creatureMarkEnabled = false;
		public bool creatureSpeechBubbleEnabled = true;
		public bool eternalEffectEnabled = false;

		public bool m_slowMotion;

		[When("m_slowMotion", true)]
		public float m_slowDelay = 0.0f;
		
		[When("m_slowMotion", true)]
		public float m_slowTime = 1.5f;

		[When("m_slowMotion", true)]
		public float m_slowSpeed = 0.2f;

		public bool m_changeFog;

		[When("m_changeFog", true)]
		public float m_fogStart = 10.0f;

		[When("m_changeFog", true)]
		public float m_fogEnd = 20.0f;

		/// <summary>
		/// キャスティング中の動作
		/// </summary>
		public CameraAnimationCasting m_casting;

		/// <summary>
		/// カットシーンをスキップするために必要なターゲットとの距離 負値なら何時でもスキップ可能
		/// </summary>
		public float m_ignoreDistance = -1.0f;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// The receivers are created and linked before the trigger is added to the repository, so
		// m_receiveSockets already holds their sockets by then. The ready pick effect is shown
		// from the start.
		CreateCreatureCutScene();
		CreateCameraCutScene();
		CreatePickEffect(true);

		// トリガーをリポジトリにいれる
		Engine.Instance.TriggerRepository.Add(this);
	}

	#endregion

	/// <summary>
	/// 次に送るアクティベートパケットの回数
	/// キャンセルがないのでON、OFFの流れを正しくしておかないと
	/// 不正がおきるかもしれない
	/// </summary>
	private int NextActivateRequestCount
	{
		// Activations are numbered from 1. Example: after two accepted activations, the next
		// request carries 3, and ForceInteraction accepts it because 3 is above 2.
		get { return m_activateCount + 1; }
	}

	/// <summary>
	/// 発動しているかどうか
	/// </summary>
	private bool IsActivated
	{
		get
		{
			// どちらもトグル
			if(m_activateType == ActivateType.Toggle)
			{
				// For Toggle, odd counts mean on and even counts mean off. For example, 1 is on, 2
				// is off and 3 is on again.
				return m_activateCount % 2 == 1;
			}
			// For all other types, any accepted activation leaves the trigger activated for good.
			return m_activateCount > 0;
		}
	}

	/// <summary>
	/// エリアタイプかどうか
	/// </summary>
	private bool IsAreaType
	{
		get
		{
			return m_activateType == ActivateType.AreaOnce ||
			m_activateType == ActivateType.AreaDuplicate;
		}
	}

	/// <summary>
	/// ボタンタイプかどうか
	/// </summary>
	private bool IsButtonType
	{
		get
		{
			return m_activateType == ActivateType.ButtonOnce ||
			m_activateType == ActivateType.ButtonDuplicate;
		}
	}

	/// <summary>
	/// 一度だけ発動するかどうか
	/// </summary>
	private bool IsOnce
	{
		get
		{
			return (
			           m_activateType == ActivateType.AreaOnce ||
			           m_activateType == ActivateType.ButtonOnce
			       );
		}
	}

	/// <summary>
	/// ピック判定用のコライダを有効無効化
	/// </summary>
	private bool EnableAreaCollider
	{
		// Without an area collider, setting this does nothing and reading it returns false.
		set
		{
			if(m_areaCollider == null)
			{
				return;
			}
			m_areaCollider.enabled = value;
		}
		get
		{
			if(m_areaCollider == null)
			{
				return false;
			}
			return m_areaCollider.enabled;
		}
	}


	// 強制実行させるかどうか
	public bool Mandatory
	{
		// This only stores the flag. Auto-walking is started in OnEnable and stopped in OnDisable,
		// so changing the flag while enabled takes effect at the next enable or disable.
		set
		{
			m_mandatory = value;
		}
	}


	/// <summary>
	/// オブジェクトが有効になったとき
	/// </summary>
	private void OnEnable()
	{
		// The layer is set to "Trigger" on every enable, before auto-walking is requested.
		gameObject.layer = LayerMask.NameToLayer("Trigger");

		// 自動的に隊列を勧める
		CallPlayerAutoGoto();
	}

	/// <summary>
	/// オブジェクトが無効になったとき
	/// </summary>
	private void OnDisable()
	{
		// 自動隊列をやめる
		CallPlayerStopGoto();
	}
	/// <summary>
	/// 自動隊列を要求する
	/// 必須セットされていない場合は要求を送らない
	/// </summary>
	private void CallPlayerAutoGoto()
	{
		if( m_mandatory == false )
			return;

		// With an invalid NetID the error is logged and nobody is directed, including party
		// members.
		if(NetID == NetID.Invalid)
		{
			//引数指示がない
			Debug.LogError("Auto Go To NetID is invalid : " + name);
			return;
		}
		if(Engine.Instance.Player != null)
		{
			Util.AutoGoToPlayers(NetID, transform.position);
		}

		//自分がPartyLeaderならPartyMemberに自動隊列を指示
		if(Engine.Instance.CombatType == CombatType.Coop ||
			Engine.Instance.CombatType == CombatType.EliteRaid)
		{

			// In Coop and EliteRaid, each other creature of type Player also gets the order, on
			// top of the Util call. The local creature is skipped.
			foreach(CreatureScript creature in Engine.Instance.CreatureRepository.Targets)
			{
				if(creature.IsMySelf)
					continue;	//親は除く

				if(creature.CreatureType != CreatureType.Player)
					continue;

				creature.AutoGoTo(NetID, transform.position);
			}
		}
	}

	/// <summary>
	/// 自動隊列をやめさせる
	/// </summary>
	private void CallPlayerStopGoto()
	{
		// Mirrors CallPlayerAutoGoto but has no NetID check, so it also runs with an invalid ID.
		if( m_mandatory == false )
			return;

		if(Engine.Instance.Player != null)
		{
			Util.StopGoToPlayers(NetID);
		}

		//自分がPartyLeaderならPartyMemberに自動隊列解除を指示
		if(Engine.Instance.CombatType == CombatType.Coop ||
			Engine.Instance.CombatType == CombatType.EliteRaid)
		{

			foreach(CreatureScript creature in Engine.Instance.CreatureRepository.Targets)
			{
				if(creature.IsMySelf)
					continue;	//親は除く

				if(creature.CreatureType != CreatureType.Player)
					continue;

				creature.StopGoTo(NetID);
			}
		}
	}

	/// <summary>
	/// キャラクタCSの設定
	/// </summary>
	private void CreateCreatureCutScene()
	{
		// With no targets, no receiver component and no socket are added.
		if(m_cutSceneTargets.Length == 0)
		{
			return;
		}
		
		CreatureCutSceneEventReceiver eventReceiver = gameObject.AddComponent<CreatureCutSceneEventReceiver>();

		// There is one element per target, in the same order as m_cutSceneTargets.
		eventReceiver.m_elements = new CreatureCutSceneEventReceiver.Element[m_cutSceneTargets.Length];
		for (int i = 0; i < m_cutSceneTargets.Length; i++)
		{
			CutSceneTarget cutSceneTarget = m_cutSceneTargets[i];
			eventReceiver.m_elements[i] = new CreatureCutSceneEventReceiver.Element
			{
				m_multipleAnimation = cutSceneTarget.m_multipleAnimation,
				animationName = cutSceneTarget.animationName,
				animationNames = cutSceneTarget.animationNames,
				delay = cutSceneTarget.delay,
				m_isMySelf = cutSceneTarget.m_isMySelf,
				target = cutSceneTarget.target,
				lockNetID = cutSceneTarget.lockNetID,
				m_forceLifeTime = cutSceneTarget.m_forceLifeTime,
				m_lifeTime = cutSceneTarget.m_lifeTime,
				m_moveSpeedPerSec = cutSceneTarget.m_moveSpeedPerSec,
				m_pinRotation = cutSceneTarget.m_pinRotation,
				m_pinRotationAngle = cutSceneTarget.m_pinRotationAngle,
				m_transformTarget = cutSceneTarget.m_transformTarget,
				m_restoreTransform = cutSceneTarget.m_restoreTransform,
				m_navAgentStateOnActing = cutSceneTarget.m_navAgentStateOnActing,
				m_navAgentStateOnEnd = cutSceneTarget.m_navAgentStateOnEnd,
				m_haltUserControl = cutSceneTarget.m_haltUserControl,
				m_haltBattle = cutSceneTarget.m_haltBattle,
				m_noDamage =	cutSceneTarget.m_noDamage,
				m_stopQuake = cutSceneTarget.m_stopQuake,
				m_characterMarkEnabled = cutSceneTarget.m_characterMarkEnabled,
				m_enableAvodiance = cutSceneTarget.m_enableAvodiance,
				m_animationCrossFade = cutSceneTarget.m_animationCrossFade,
				m_hideEternalEffect	= cutSceneTarget.m_hideEternalEffect
			};
		}
		
		LinkNewEventReceiver(eventReceiver);
	}

	/// <summary>
	/// カメラCSの設定
	/// </summary>
	private void CreateCameraCutScene()
	{
		// The receiver is built only when the camera cut scene is enabled and has a clip.
		// Otherwise no component or socket is added.
		if(
			m_enableCameraCutScene == false || 
			m_cameraCutScene.m_clip == null)
		{
			return;
		}

		CameraCutSceneEventReceiver eventReceiver = gameObject.AddComponent<CameraCutSceneEventReceiver>();
		eventReceiver.m_delay = m_cameraCutScene.delay;
		eventReceiver.m_followTargetTime = m_cameraCutScene.followTargetTime;
		eventReceiver.m_interpolationTime = m_cameraCutScene.interpolationTime;
		eventReceiver.m_returnTime	= m_cameraCutScene.m_returnTime;
		eventReceiver.m_clip = m_cameraCutScene.m_clip;
		eventReceiver.m_audioID = m_cameraCutScene.m_audioID;
		eventReceiver.m_isMySelf = m_cameraCutScene.m_isMySelf;
		eventReceiver.m_target = m_cameraCutScene.target;
		eventReceiver.m_dummyTarget = m_cameraCutScene.dummyTarget;
		eventReceiver.m_targetBoneName = m_cameraCutScene.m_targetBoneName;
		eventReceiver.m_bossDirectionEnabled = m_cameraCutScene.m_bossDirectionEnabled;
		eventReceiver.m_bossDirectionData = m_cameraCutScene.m_bossDirectionData;
		eventReceiver.m_haltUserControl = m_cameraCutScene.haltUserControl;
		eventReceiver.m_haltBattle = m_cameraCutScene.haltBattle;
		eventReceiver.m_noDamage = m_cameraCutScene.noDamage;
		eventReceiver.m_stopQuake = m_cameraCutScene.m_stopQuake;
		eventReceiver.m_characterMarkEnabled = m_cameraCutScene.creatureMarkEnabled;
		eventReceiver.m_characterSpeechBubbleEnabled = m_cameraCutScene.creatureSpeechBubbleEnabled;
		eventReceiver.m_eternalEffectEnabled = m_cameraCutScene.eternalEffectEnabled;
		eventReceiver.m_slowMotion = m_cameraCutScene.m_slowMotion;
		eventReceiver.m_slowDelay = m_cameraCutScene.m_slowDelay;
		eventReceiver.m_slowTime = m_cameraCutScene.m_slowTime;
		eventReceiver.m_slowSpeed = m_cameraCutScene.m_slowSpeed;
		eventReceiver.m_changeFog = m_cameraCutScene.m_changeFog;
		eventReceiver.m_fogStart = m_cameraCutScene.m_fogStart;
		eventReceiver.m_fogEnd = m_cameraCutScene.m_fogEnd;
		eventReceiver.m_casting = m_cameraCutScene.m_casting;
		eventReceiver.m_ignoreDistance = m_cameraCutScene.m_ignoreDistance;

		LinkNewEventReceiver(eventReceiver);
	}


	/// <summary>
	/// 新しいイベントを受け取るシステムへの接続
	/// </summary>
	/// <param name="eventReceiver"></param>
	private void LinkNewEventReceiver(AbstractTriggerEventReceiver eventReceiver)
	{
		// The array is rebuilt one element longer. Existing sockets keep their order, and the new
		// socket, keyed by the receiver's NetID, goes last.
		List<EventReceiveSocket> newSockets = new List<EventReceiveSocket>(m_receiveSockets);
		newSockets.Add(new EventReceiveSocket(eventReceiver.NetID));
		m_receiveSockets = newSockets.ToArray();
	}

	#region Create
	/// <summary>
	/// ピック時に作る、表示用のエフェクトを作る
	/// </summary>
	private void CreatePickEffect(bool isReadyEffect)
	{
		// Any current effect goes back to the pool first, so at most one pick effect exists at a
		// time.
		if(m_pickEffect != null)
		{
			GameObjectPool.Destroy(m_pickEffect);
			m_pickEffect = null;
		}

		// イベントの発動状態で見た目を変える
		GameObject effectPrefab = null;
		if(isReadyEffect)
		{
			effectPrefab = m_pickReadyEffectPrefab;
		}
		else
		{
			effectPrefab = m_pickActiveEffectPrefab;
		}

		// With no prefab for the requested state, the trigger shows no effect at all, because the
		// old one was already removed.
		if (effectPrefab == null)
		{
			return;
		}

		// 生成
		m_pickEffect = GameObjectPool.Instantiate(effectPrefab, true);
		// The effect is parented to the trigger at its origin, with no local rotation.
		m_pickEffect.transform.parent = gameObject.transform;
		m_pickEffect.transform.localPosition = Vector3.zero;
		m_pickEffect.transform.localRotation = Quaternion.identity;
	}
	#endregion

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// 発動待ちカウント更新
		if(m_remainActivateWaitTime > 0.0f)
		{
			// Both timers count down per frame and stop at zero. Example: 0.1 seconds left with a
			// 0.3-second frame gives 0, not -0.2.
			m_remainActivateWaitTime = Mathf.Max(m_remainActivateWaitTime - Time.deltaTime, 0.0f);
		}

		// 送信頻度の残り時間を更新
		if(m_packetSendRemainTime > 0.0f)
		{
			m_packetSendRemainTime = Mathf.Max(m_packetSendRemainTime - Time.deltaTime, 0.0f);
		}
	}

	/// <summary>
	/// 接触判定に入ってきたとき
	/// </summary>
	/// <param name="other"></param>
	private void OnTriggerEnter(Collider other)
	{
		// Once the game has finished, entries are ignored, so the count is not changed either.
		if(Engine.Instance.GameFinish)
		{
			return;
		}

		if(other is CharacterController)
		{
			//非推奨GameObject上のComponent参照のためエラーとなるため、コンパイラに指示 Obsolete("value.gameObject is deprecated, use value.attachedRigidbody.gameObject instead.)
			return;
		}

		// A null result means the collider is not a creature this trigger reacts to. The orb flag
		// widens what counts.
		CreatureScript pc = Util.GetPcFromCollider(other, m_checkArchmageOrb);
		if (pc == null)
		{
			return;
		}


		// In Coop and EliteRaid, any creature this client controls counts. In other modes only the
		// local player counts.
		if(Engine.Instance.CombatType == CombatType.Coop ||
			Engine.Instance.CombatType == CombatType.EliteRaid )
		{
			//コープマルチは自分が担当するキャラクター同士の接触判定を処理する
			if (pc.IsUnderMyControl == false)
			{
				return;
			}

		}
		else
		{
			if (pc.IsMySelf == false)
			{
				return;
			}
		}

		// Only the entry that takes the count from 0 to 1 acts. Example: if a second creature
		// enters while one is inside, the count becomes 2 and nothing happens.
		++m_enterCount;
		if (m_enterCount != 1)
		{
			return;
		}

		// Area types activate immediately. The other types switch to the active pick effect and
		// wait for the activation to come from elsewhere.
		if(IsAreaType)
		{
			Activate(pc);
		}
		else
		{
			CreatePickEffect(false);
		}
	}

	/// <summary>
	/// ピック系のイベントを発動させるコライダから外れたとき
	/// </summary>
	/// <param name="other"></param>
	private void OnTriggerExit(Collider other)
	{
		if(Engine.Instance.GameFinish)
		{
			return;
		}

		if (other is CharacterController)
		{
			//非推奨GameObject上のComponent参照のためエラーとなるため、コンパイラに指示 Obsolete("value.gameObject is deprecated, use value.attachedRigidbody.gameObject instead.)
			return;
		}
		
		/// トグルでない場合は、ボタンイベントの判定が離れたときに何も起こさない
		if(IsOnce)
		{
			// Once types return before the count is lowered. The count therefore never returns to
			// 0, the active effect stays, and later entries do not pass the first-entry check.
			return;
		}

		CreatureScript pc = Util.GetPcFromCollider(other, m_checkArchmageOrb);
		if(pc == null)
		{
			return;
		}

		if(Engine.Instance.CombatType == CombatType.Coop ||
			Engine.Instance.CombatType == CombatType.EliteRaid )
		{
			//コープマルチは自分が担当するキャラクター同士の接触判定を処理する
			if (pc.IsUnderMyControl == false)
			{
				return;
			}
			
		}
		else
		{
			if (pc.IsMySelf == false)
			{
				return;
			}
		}

		// Only the exit that brings the count from 1 to 0 acts. For non-area types it puts back
		// the ready effect.
		--m_enterCount;
		if (m_enterCount != 0)
		{
			return;
		}

		if(IsAreaType == false)
		{
			CreatePickEffect(true);
		}
	}

	/// <summary>
	/// 発動命令(外部用)
	/// </summary>
	/// <param name="pc"></param>
	private void Activate(CreatureScript pc)
	{
		// When syncing with the game server, only a request is sent and nothing changes locally
		// yet. Otherwise the trigger activates at once.
		if (Engine.Instance.HasToSync == SyncTo.GameServer)
		{
			ActivateRequest(pc);
		}
		else
		{
			// For Once types the immediate path also disables the area collider, removes the
			// effect and deactivates the object. OnDisable then stops auto-walking.
			ActivateImmidiate(pc);
		}
	}

	/// <summary>
	/// 強制発動させるとき用
	/// </summary>
	/// <param name="pc"></param>
	private void ActivateImmidiate(CreatureScript pc)
	{
		// 即時実行
		ForceInteraction(pc, NextActivateRequestCount);

		// 後始末
		if(IsOnce)
		{
			// 使用済みなので二度と発動させない
			EnableAreaCollider = false;

			// エフェクトを消去
			if (m_pickEffect != null)
			{
				GameObjectPool.Destroy(m_pickEffect);
				m_pickEffect = null;
			}

			// マップから削除
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// サーバーに発動を要求する
	/// </summary>
	private void ActivateRequest(CreatureScript pc)
	{
		// 送信頻度制限
		// (送信頻度を制限せずパケット送り続けると、重くなってswitchグラフに不整合が起こる)
		if(m_packetSendRemainTime > 0.0f)
		{
			// Requests inside the 0.5-second window are dropped. Example: a second press 0.2
			// seconds after the first sends nothing. m_activateCount does not change until a reply
			// arrives, so repeated requests carry the same number.
			return;
		}

		// 送信頻度制限をセット
		m_packetSendRemainTime = PacketSendDelayTime;

		// ActivateRequestPacketを送信
		Engine.Instance.Network.Send(new TriggerRequestPacket(pc.NetID, NetID, false, NextActivateRequestCount));
	}


	#region PostCondition
	/// <summary>
	/// 発動命令取扱い(実行用) (サーバからの返事)
	/// </summary>
	/// <param name="activator">アクティベートされたオブジェクトのNetID</param>
	/// <param name="interactionCount">アクティベートリクエストパケットを受け取った回数</param>
	public void ForceInteraction(CreatureScript activator, int interactionCount)
	{
		// サーバーはコールバックに対して、クライアントの何倍も返答が多いので、
		// クライアントの数値を超えたサーバーは無視する
		// (クライアントをためし実行する際、サーバーが直接発動させない工夫)
		if(interactionCount <= m_activateCount)
		{
			// Stale and repeated counts are ignored. Example: with the count at 3, receiving 2 or
			// 3 does nothing and receiving 4 is accepted. A jump to 5 is stored as 5, and for
			// Toggle its parity decides the state.
			return;
		}

		// Auto-walking is stopped on every accepted interaction, whether it turns the trigger on
		// or off.
		CallPlayerStopGoto();

		m_activateCount = interactionCount;
		if (IsActivated == true)
		{
			// 発動
			EffectCreator.CreateAttachedAudio(m_activateAudioID, transform);
			ReceiveActivate(activator);
			// The warp is requested after all sockets have been activated.
			WarpTeamMembers(activator);
			

			// 発動による待機時間待機
			m_remainActivateWaitTime = m_activateWaitTime;
		}
		else
		{
			// 解除
			EffectCreator.CreateAttachedAudio(m_deActivateAudioID, transform);
			ReceiveDeActivate(activator);

			// 解除による待機時間待機
			m_remainActivateWaitTime = m_deActivateWaitTime;
		}
	}

	/// <summary>
	/// キャラクターアニメ終了後Warpする必要があれば、Warpパケットを送る
	/// </summary>
	/// <param name="activator"></param>
	private void WarpTeamMembers( CreatureScript activator )
	{
		if (m_warpTeamMembers == false)
			return;

		// The flag is cleared before the mode check, so the warp runs at most once for this
		// object. This holds even in modes where no packet is sent.
		m_warpTeamMembers = false;

		//アニメ再生終了後にPartyMemberをPartyLeaderの後ろに移動するようにする
		//目的地だけ通知して移動は各クライアントに任せる

		if (Engine.Instance.CombatType == CombatType.Coop ||
			Engine.Instance.CombatType == CombatType.EliteRaid)
		{
			Engine.Instance.Network.Send(new CoopSyncPlayersPosPacket());
		}
	}

	/// <summary>
	///  消す
	/// </summary>
	public void DestroyNow()
	{
		// Destroying the object runs OnDestroy, which removes this trigger from the repository.
		Destroy(gameObject);
	}

	/// <summary>
	/// 破棄されるときに後かたづけ
	/// </summary>
	private void OnDestroy()
	{
		if (Engine.Instance.TriggerRepository != null)
		{
			//遷移により(遷移先シーンのトリガーが登録された後に)破棄された場合は登録削除しない
			Engine.Instance.TriggerRepository.Remove(NetID);
		}
	}

	/// <summary>
	/// ActivityLink
	/// </summary>
	/// <param name="pc">発動したオブジェクト</param>
	private void ReceiveActivate(CreatureScript pc)
	{
		// Sockets are run in array order, which includes the cut-scene sockets appended in Awake
		// after the inspector ones.
		foreach (EventReceiveSocket socket in m_receiveSockets)
		{
			socket.Activate(pc, gameObject);
		}
	}


	/// <summary>
	/// DeActivityLink
	/// </summary>
	/// <param name="pc">解除したオブジェクト</param>
	private void ReceiveDeActivate(CreatureScript pc)
	{
		// Deactivation calls DeActivate on every socket.
		foreach (EventReceiveSocket socket in m_receiveSockets)
		{
			socket.DeActivate(pc, gameObject);
		}
	}

	#endregion

	private void OnDrawGizmos()
	{
		if(m_enableCameraCutScene == false)
		{
			return;
		}

		// ドキュメント等にはm_ignoreDistanceが-1が無効な値と書かれていませんが、
		// このコードで書いてある通り負数だったら無効の会話を見て、コードの確認が面倒なので合わせさせて頂きます。
		if(m_cameraCutScene.m_ignoreDistance <= 0.0f)
		{
			// Zero is treated the same as negative values here, so no sphere is drawn for either.
			return;
		}
		
		ITarget target = null;

		if(m_cameraCutScene.m_isMySelf)
		{
			return;
		}

		// A creature target takes precedence over the dummy target when both are set.
		if(m_cameraCutScene.target != null)
		{
			target = m_cameraCutScene.target;
		}
		else if(m_cameraCutScene.dummyTarget != null)
		{
			target = m_cameraCutScene.dummyTarget;
		}

		if(Util.IsNull(target))
		{
			return;
		}

		Gizmos.color = Color.magenta;
		// The sphere shows the ignore-distance radius around the target, drawn in magenta in the
		// editor.
		Gizmos.DrawWireSphere(target.Position, m_cameraCutScene.m_ignoreDistance);
	}
	#region IEventReceiverContainer
	/// <summary>
	/// Receive ソケットにデータがあるか
	/// </summary>
	/// <returns></returns>
	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			// Yields a single entry, labelled "Trigger Activate", that exposes the current socket
			// array.
			yield return new KeyValuePair<string, EventReceiveSocket[]>("Trigger Activate", m_receiveSockets);
		}
	}

	
	/// <summary>
	/// 無効イベントIDの掃除
	/// </summary>
	public void EventReceiverSocketsCleaning()
	{
		if(m_receiveSockets == null)
		{
			return;
		}

		// The array is replaced with the cleaner's result. A null array is left as it is.
		m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(m_receiveSockets);
	}
	#endregion

	#region ITriggerInteraction Members

	NetID ITriggerInteraction.NetID
	{
		get
		{
			// The explicit interface member returns the NetID inherited from NetIDScript.
			return NetID;
		}
	}
	#endregion
}
