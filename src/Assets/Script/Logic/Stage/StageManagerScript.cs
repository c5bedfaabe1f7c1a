/*
 * Builds the stage flow from the scene hierarchy. StageManagerScript collects the StageScript
 * components on its direct children and sorts them by object name. It numbers them from zero
 * through SetStageId, then creates a StageManager that it ticks every frame. Each StageScript
 * gathers its SubStageScript children, its barriers and the child triggers aimed at it, and
 * switches itself off in Awake. It turns on when the player fires its activate event. A stage
 * reports cleared through IsCleared, which combines the state of its substages with an optional
 * clear event, and Cleared passes the clear on through its sockets.
 */
using Assets.Script.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Logic.Stage
{
	public class StageManagerScript : MonoBehaviour
	{
		public bool m_isPvp;
		
		[When("m_isPvp", true)]
		public PvpSide m_pvpSide;
		
		private StageManager m_manager; // 스크립트에서 관리할 객체
		
		public bool m_clearWhenAllMonsterDead = true; // 스테이지가 다음 것으로 넘어가는 조건이 모든 몬스터가 죽는 것인지 체크할 수 있게 하는 펑션 추가
		
		private readonly List<StageScript> m_stages = new List<StageScript>();
		
		/// <summary>
		/// True once StartStageManager has run; until then Update does nothing.
		/// </summary>
		public bool IsStartStageManager
		{
			get
			{
				return m_manager != null;
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			// In network play the manager is not started here, and it stays idle until
			// StartStageManager is called.
			if(CombatTypeHelper.IsNetworkPlay(Engine.Engine.Instance.CombatType) == false)
			{
				StartStageManager();
			}
		}
		
		public void StartStageManager()
		{
			// Stages are loaded and numbered first, so StageCount and GetStage already answer when
			// the StageManager is created from this script.
			LoadStages();
			m_manager = new StageManager(this);
		}

		// Update is called once per frame
		void Update ()
		{
			if(m_manager != null)
				m_manager.Update();
		}

		private void LoadStages()
		{
			// Only direct children are scanned, and children without a StageScript are skipped.
			for(int i = 0; i < transform.childCount; ++i)
			{
				Transform stageTransform = transform.GetChild(i);
				StageScript stageScript = stageTransform.GetComponent<StageScript>();
				if(stageScript == null)
					continue;
				m_stages.Add(stageScript);
			}
			// Order is by object name, not by hierarchy order, and compares character by
			// character, so "Stage10" comes before "Stage2".
			m_stages.Sort(delegate(StageScript left, StageScript right)
			{
				return left.name.CompareTo(right.name);
			});
			
			// Each stage's index in the sorted list becomes its id, which StageScript passes down
			// to every substage and its respawn managers.
			for(int i = 0; i < m_stages.Count; ++i)
			{
				m_stages[i].SetStageId(i);
			}
		}
		
		public int StageCount
		{
			get { return m_stages.Count; }
		}
		
		public bool ClearWhenAllMonsterDead
		{
			get { return m_clearWhenAllMonsterDead; }
		}
		
		public Stage GetStage(int index)
		{
			// Indexes at or past the end give null instead of throwing.
			if(index >= m_stages.Count)
				return null;
			return m_stages[index].Stage;
		}

		/// <summary>
		/// Turns on every stage and, through ActivateForCheat, every substage, which also makes
		/// their monsters spawn without waiting for their spawn delay.
		/// </summary>
		public void ActivateAllForCheat()
		{
			foreach(var stage in m_stages)
			{
				stage.Activate = true;
				foreach(var subStage in stage.Substages)
				{
					subStage.ActivateForCheat = true;
				}
			}
		}
		
		/// <summary>
		/// Fills creatures from the last stage to the first, so later stages are searched first;
		/// maxCount caps the total size of the list, counting items already in it, and the default
		/// means no cap.
		/// </summary>
		public void FindMonsters(ref IList<CreatureScript> creatures, Predicate<CreatureScript> predicate, int maxCount = int.MaxValue)
		{
			for(int i = StageCount - 1; i >= 0; --i)
			{
				var stage = GetStage(i);
				if(stage == null)
					continue;
				
				stage.FindMonsters(ref creatures, predicate, maxCount);
				
				// Stop once the cap is reached so earlier stages are not searched.
				if(maxCount <= creatures.Count)
					break;
			}
		}
	}

	/// <summary>
	/// One stage: owns its substages, barriers and triggers, and responds to the "activate" and
	/// "clear" events.
	/// </summary>
	public class StageScript : AbstractTriggerEventReceiver, IEventReceiverContainer
	{
		/// <summary>
		/// The switch in TriggerActivate compares EventNames entries against these two strings, so
		/// GetEventNames must keep returning them.
		/// </summary>
		private const string ActivateEventName = "activate";
		private const string ClearEvenName = "clear";
		
		public EventReceiveSocket[] m_clearReceiveSockets = new EventReceiveSocket[0];
		
		private readonly List<SubStageScript> m_subStages = new List<SubStageScript>();
		
		private readonly List<BarrierScript> m_barriers = new List<BarrierScript>();
		
		private readonly List<TriggerScript> m_triggerScripts = new List<TriggerScript>();
		
		public string m_bgmAudioID;
		public bool m_cameraTracingToStage = true;
		public bool m_killAllMonster;
		public Transform m_newBaseCamp;
		
		[When("m_cameraTracingToStage", true)]
		public float m_cameraTracingMin; // 카메라 추적에서 Look Ahead를 얼마나 조정할 것인지 정해주기 위한 연결점(Stage에 입장후 현재 지점부터 다음 분기지점까지 거리가 해당 값보다 작다면 움직이는 정도가 감소)

		[When("m_cameraTracingToStage", true)]
		public float m_cameraTracingMax = 3f; // 카메라 추적에서 Look Ahead 의 값을 다 조정하는 기준 거리 ( Min, Max 값을 가지고 보간을 구해서 동적으로 조정)
		
		/// <summary>
		/// When set, IsCleared also waits for the clear event, which is recorded in m_isCleared.
		/// </summary>
		public bool m_clearByEvent;
		
		private bool m_isCleared;
		
		protected override string[] GetEventNames()
		{
			return new []{ActivateEventName, ClearEvenName};
		}
		
		protected override void AwakeImpl()
		{
			useGUILayout = false;
			
			LoadSubStages();
			LoadBarriers();
			
			// Child triggers whose sockets point at this stage are kept, forced to run, and
			// switched on each time the stage is enabled.
			foreach(var trigger in gameObject.GetComponentsInChildren<TriggerScript>())
			{
				if(IsMyTrigger(trigger))
				{
					trigger.Mandatory = true; // 전부 강제 실행으로 변경
					m_triggerScripts.Add(trigger);
				}
			}
			
			// The Stage is created after the substages are loaded, and the object then stays
			// hidden until an activate event or a cheat turns it on.
			Stage = new Stage(this);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// A trigger belongs to this stage when any of its receive sockets targets this stage's
		/// m_netID; a trigger with no socket array never does.
		/// </summary>
		private bool IsMyTrigger(TriggerScript childTrigger)
		{
			if(childTrigger.m_receiveSockets == null) return false;
			for(var i = 0; i < childTrigger.m_receiveSockets.Length; ++i)
			{
				if(childTrigger.m_receiveSockets[i].m_receiverNetID == m_netID)
					return true;
			}
			return false;
		}
		
		void OnEnable()
		{
			for(var i = 0; i < m_triggerScripts.Count; ++i)
			{
				m_triggerScripts[i].gameObject.SetActive(true);
			}
			
			ActivateCameraTracing();
		}
		
		void OnDisable()
		{
			DeactivateCameraTracing();
		}
		
		// Update is called once per frame
		void Update ()
		{
			Stage.Update();
		}
		
		/// <summary>
		/// Only the first kept trigger is used as the tracing target; with no triggers, or with
		/// tracing turned off, the target is cleared.
		/// </summary>
		private void ActivateCameraTracing()
		{
			// 스테이지에 들어왔을 때 현재 스테이지의 방향으로 Look Ahead 를 변경하도록 설정
			if(m_cameraTracingToStage && m_triggerScripts.Count > 0)
			{
				Engine.Engine.Instance.CameraTracing.TracingStage = m_triggerScripts[0].transform;
				Engine.Engine.Instance.CameraTracing.ControlDistMin = m_cameraTracingMin;
				Engine.Engine.Instance.CameraTracing.ControlDistMax = m_cameraTracingMax;
			}
			else
			{
				Engine.Engine.Instance.CameraTracing.TracingStage = null;
			}
		}
		
		private void DeactivateCameraTracing()
		{
			Engine.Engine.Instance.CameraTracing.TracingStage = null;
		}
		
		private void LoadSubStages()
		{
			for (int i = 0, childCount = transform.childCount; i < childCount; ++i)
			{
				var subStage = transform.GetChild(i).GetComponent<SubStageScript>();
				if (subStage == null) continue;
				m_subStages.Add(subStage);
			}
			
			// Sorted by name so that GetSubStage(i) follows the same order that SetStageId uses.
			m_subStages.Sort(delegate(SubStageScript left, SubStageScript right)
			                 {
				return left.name.CompareTo(right.name);
			});
		}
		
		private void LoadBarriers()
		{
			for (int i = 0, childCount = transform.childCount; i < childCount; ++i)
			{
				var barrierScript = transform.GetChild(i).GetComponent<BarrierScript>();
				if (barrierScript == null) continue;
				m_barriers.Add(barrierScript);
			}
		}
		
		public void PlayBGM()
		{
			Engine.Engine.Instance.PlayMusic(m_bgmAudioID);
		}

		/// <summary>
		/// Optionally kills every remaining monster in all substages, then fires the clear sockets
		/// with the player as activator.
		/// </summary>
		public void Cleared()
		{
			if (m_killAllMonster)
			{
				for (var i = 0; i < SubStageCount; ++i)
				{
					var subStage = GetSubStage(i);
					subStage.KillAllMonster();
				}
			}
			
			foreach(var socket in m_clearReceiveSockets)
				socket.Activate(Engine.Engine.Instance.Player, gameObject);
		}
		
		/// <summary>
		/// Every substage must have latched its own clear and, where its threshold is above zero,
		/// have no monsters left. For example, a substage with threshold 2 and 2 monsters alive
		/// counts as cleared by itself but blocks the stage here until the count reaches 0. With no
		/// substages the result is true unless m_clearByEvent is set.
		/// </summary>
		public bool IsCleared()
		{
			for (var i = 0; i < SubStageCount; ++i)
			{
				var subStage = GetSubStage(i);
				// A substage without a SubStage object counts as not cleared.
				if(subStage == null)
					return false;
				
				if(subStage.IsCleared == false)
					return false;
				
				if(subStage.ClearMonsterCount != 0 && subStage.LeftMonsterCount != 0)
					return false;
			}
			
			if(m_clearByEvent)
				return m_isCleared;
			return true;
		}
		
		public bool Activate
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public int SubStageCount
		{
			get { return m_subStages.Count; }
		}

		public Stage Stage { get; private set; }

		public IEnumerable<SubStageScript> Substages
		{
			get
			{
				return m_subStages;
			}
		}

		public SubStage GetSubStage(int index)
		{
			return m_subStages[index].SubStage;
		}
		
		/// <summary>
		/// True enables every barrier; false disables them all except those marked m_doNotDispose.
		/// </summary>
		public void ActivateBarriers(bool flag)
		{
			if(m_barriers == null) return;
			
			foreach(var barrier in m_barriers)
			{
				if(flag)
				{
					barrier.gameObject.SetActive(true);
				}
				else
				{
					if(barrier.m_doNotDispose) continue;
					barrier.gameObject.SetActive(false);
				}
			}
		}

		public override void TriggerActivate(Assets.Script.Engine.CreatureScript activator, GameObject trigger, int eventIndex)
		{
			if(activator.CreatureType != CreatureType.Player) return; // 플레이어만 활성화 트리거의 영향을 받도록 설정
			
			switch(EventNames[eventIndex])
			{
				case ActivateEventName:
					// If the stage was inactive, this runs OnEnable, which turns on the triggers
					// and sets the tracing target; DeactivateCameraTracing below then clears that
					// target again.
					Activate = true;
					if(m_newBaseCamp != null)
					{
						Engine.Engine.Instance.BaseCampPosition = m_newBaseCamp.position;
					}
					Stage.OnPlayerEnterTrigger();
					DeactivateCameraTracing();
					break;
				case ClearEvenName:
					// Without m_clearByEvent the clear event is ignored.
					if(m_clearByEvent) m_isCleared = true;
					break;
			}
		}

		public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
		{
			get
			{
				// Exposes the clear sockets under one label to code that walks receiver
				// containers.
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Stage block cleared", m_clearReceiveSockets);
			}
		}

		public void EventReceiverSocketsCleaning()
		{
			if(m_clearReceiveSockets == null) return;
			
			m_clearReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_clearReceiveSockets);
		}

		/// <summary>
		/// Collects and sorts the substage children again instead of using m_subStages, so it does
		/// not rely on AwakeImpl having run, and gives each of them the same stage id.
		/// </summary>
		public void SetStageId(int stageId)
		{
			List<SubStageScript> subStages = new List<SubStageScript>();
			
			for(int i = 0; i < transform.childCount; ++i)
			{
				var subStage = transform.GetChild(i).GetComponent<SubStageScript>();
				if (subStage == null) continue;
				subStages.Add(subStage);
			}
			
			subStages.Sort(delegate(SubStageScript left, SubStageScript right)
			                 {
				return left.name.CompareTo(right.name);
			});
			
			subStages.ForEach(it => it.SetStageId(stageId));
		}
	}
}
