/*
 * Runs one substage. In Awake it picks which child monsters spawn and prepares them, then adds
 * them to the combat recorder's remaining count. It then builds the SubStage that tracks clearing
 * and hides itself. When enabled it records the player's position, applies this substage's camera
 * tracing settings, and starts a coroutine per monster that waits out the spawn delay, initializes
 * the monster and spawns it. Only the host picks spawn position and facing, while every machine
 * starts the monster's AI and shows its HP gauge. SubStage decides when the substage is cleared
 * and reports back through Cleard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using Debug = UnityEngine.Debug;
using ServerLibrary.Packets;
using Object = UnityEngine.Object;
using CreatureInfo = ServerLibrary.Packets.CreatureInfo;

namespace Assets.Script.Logic.Stage
{
	public class SubStageScript : AbstractTriggerEventReceiver, IEventReceiverContainer
	{
		public CameraTracingType m_cameraTracing;
		public EventReceiveSocket[] m_clearReceiveSockets = new EventReceiveSocket[0];
	
		private readonly List<BarrierScript> m_barriers = new List<BarrierScript>();
		
		private SubStage m_subStage;
		private List<CreatureScript> m_monsters;
		
		/// <summary>
		/// Level given to every monster here; it is Level.Invalid when the map has no table entry.
		/// </summary>
		private Level m_creatureLevel;
		
		/// <summary>
		/// Player position at the moment the substage was enabled, used for spawns that ignore the
		/// delay.
		/// </summary>
		private Vector3 m_onEnabledPlayerPosition;
		
		[When("m_cameraTracing", typeof(CameraTracingType), true, (int)CameraTracingType.LookAheadToBattlePosition)]
		public float m_cameraTracingMin;
		
		[When("m_cameraTracing", typeof(CameraTracingType), true, (int)CameraTracingType.LookAheadToBattlePosition)]
		public bool m_cameraTracingCheckInScreenFlag = true;
		
		[When("m_cameraTracing", typeof(CameraTracingType), true, (int)CameraTracingType.LookAheadToBattlePosition)]
		public float m_cameraTracingMax;
		
		public int m_clearWhenLeftMonsterIs;
		
		private bool m_activateForCheat;
		
		/// <summary>
		/// Set while scanning in PrepareMonsters; when not null, spawning follows its group
		/// actions.
		/// </summary>
		GroupActionScript m_groupActionScript = null;
		
		private int m_stageId;

		protected override void AwakeImpl()
		{
			m_creatureLevel = Level.Invalid;
			var mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);
			if(mapInfo != null)
				m_creatureLevel = mapInfo.CreatureLevel;
			
			// Monsters must be prepared before the SubStage is built, because its constructor
			// copies the monster list.
			PrepareMonsters();
			
			// Only monsters that passed the spawn checks are added to the remaining count.
			Engine.Engine.Instance.CombatRecorder.RemainMonsterCount += m_monsters.Count;

			m_subStage = new SubStage(this);
			LoadBarriers();
			
			// Stays hidden until it is triggered, cheated on or activated through SubStage.
			gameObject.SetActive(false);
		}

		void OnEnable()
		{
			// Taken before any spawn delay runs.
			m_onEnabledPlayerPosition = Engine.Engine.Instance.Player.Position;
			
			ActivateAllMonsters();
			ActivateCameraTracing();
		}
		
		private void ActivateCameraTracing()
		{
			Engine.Engine.Instance.CameraTracing.TracingType = m_cameraTracing;
			Engine.Engine.Instance.CameraTracing.ControlDistMin = m_cameraTracingMin;
			Engine.Engine.Instance.CameraTracing.ControlDistMax = m_cameraTracingMax;
			Engine.Engine.Instance.CameraTracing.CheckIsInScreenFlag = m_cameraTracingCheckInScreenFlag;
		}
		
		// 스테이지 매니저는 로컬에서 적 유무를 체크하기 때문에
		// 해당 스테이지 부모 밑에 있는 적들을 수집해두고
		// 스테이지 매니저가 스테이지를 활성화 할 때 해당 스테이지가 소유한 적들을 활성화 시킴
		private void PrepareMonsters()
		{
			// Accepts creatures directly under this object, or under a GroupActionScript that is
			// itself directly under it; deeper creatures are ignored.
			CreatureScript[] children = GetComponentsInChildren<CreatureScript>();
			m_monsters = new List<CreatureScript>();
			
			foreach (CreatureScript child in children)
			{
				if(object.ReferenceEquals(child.transform.parent, this.gameObject.transform))
				{
					PrepareMonster(child);
				}
				else
				{
					// Overwritten for each nested creature, so it ends up holding the component of
					// the last nested creature's parent, or null if that parent has none.
					m_groupActionScript = child.transform.parent.GetComponent<GroupActionScript>();
					if(m_groupActionScript != null)
					{
						if(object.ReferenceEquals(m_groupActionScript.transform.parent, this.gameObject.transform))
						{
							PrepareMonster(child);
						}
					}
				}
			}
		}
		
		private void PrepareMonster(CreatureScript monster)
		{
			var mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);

			//일반 모드에서만 사용.
			if(mapInfo != null && mapInfo.CombatType == CombatType.Normal)
			{
				// A monster whose pass-levels list contains the map level is switched off and not
				// counted.
				if(Util.Exists(monster.m_spawnPassLevels, it => it == mapInfo.MapLevel))
				{
					monster.Activate = false;
					return;
				}
			}

			// Ridable monsters get the player's extra ridable appearance chance, and the sum is
			// floored before the roll, so 70 plus 12.5 rolls with 82.
			var addPercentForRidable = monster.IsRidable ? Engine.Engine.Instance.Player.Stat.IncAppearRidablePercent.Float : 0f;
			if(Util.RandomSuccess(Mathf.FloorToInt(monster.m_spawnPercent + addPercentForRidable)) == false)
			{
				monster.Activate = false;
				return;
			}
			
			// Kept monsters start with their indicator and HP gauge hidden.
			m_monsters.Add(monster);
			monster.HideIndicator = true;
			monster.ShouldShowHpGauge = false;	//처음 로딩시 HP 존재하지 않는 문제점 해결
			// Standing monsters are initialized and shown now, but stay invincible and
			// untargetable until their spawn coroutine lifts that. All others stay off until then,
			// and climbers are preset first.
			if(ShouldAlreadyStand(monster))
			{
				InitMonster(monster);
				monster.IsInvincible = true;
				monster.ExcludeToBeTarget = true;
				monster.Stand();
			}
			else
			{
				if(monster.m_isSpawnClimbing)
				{
					Util.PresetBeforeClimbingSpawn(monster);					
				}
				monster.Activate = false;
			}
		}
		
		private static bool ShouldAlreadyStand(CreatureScript monster)
		{
			return monster.m_spawnAnimType == SpawnAnimType.AlreadyStand && monster.m_isSpawnClimbing == false;
		}
		
		/// <summary>
		/// Activates the monster and initializes it with this map's level, zero experience, and
		/// elemental data looked up by map and m_stageId, so the stage id at call time affects the
		/// result.
		/// </summary>
		public void InitMonster(CreatureScript monster)
		{
			monster.Activate = true;
			CreatureInfo info = new CreatureInfo(monster.CreatureType
				                                   , string.Empty
				                                   , NameTable.GetFullName(monster.m_nameID)
				                                   , monster.ClassID
				                                   , monster.NetID
				                                   , monster.Stat.m_maxHp
				                                   , m_creatureLevel
				                                   , Exp.Zero
				                                   , null
				                                   , new SkillGrownID[0]
				                                   , new TimeOptionInfo[0]
				                                   , StageElementTable.GetElementalType(Engine.Engine.Instance.MapID.RawValue, m_stageId, monster)
			                                       , StageElementTable.CreateElementalInfo(Engine.Engine.Instance.MapID.RawValue, m_stageId, monster)
			);
			
			monster.InitCreature(info
			                     , Engine.Engine.Instance.IsHost
			                     , false
			                     , false // 컴포지트 컬라이더 off
			                     , true
			                     , CreatureShaderUtil.LightQuality.OnePixelLight
			                     , true
			                     , false
			                     , false
			                     , -1
			                     , null
			                     , true
			                     , KillChildrenOption.None
			                     , false);

			// Detached from the substage so the monster is no longer switched off along with the
			// substage object.
			monster.transform.parent = null;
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

		/// <summary>
		/// Same rule as the stage version: true enables all barriers, false spares those marked
		/// m_doNotDispose.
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

		/// <summary>
		/// With a group script, a monster listed in every group action's DoNotSpawnList gets no
		/// coroutine and stays off. So does every monster when there are no group actions.
		/// </summary>
		void ActivateAllMonsters()
		{
			foreach(var monster in m_monsters)
			{
				if( Util.IsNull(monster) ) continue;
				
				if (m_groupActionScript != null)
				{
					foreach(var action in m_groupActionScript.m_groupActions)
					{
						// One coroutine starts for the monster at the first group action that
						// does not exclude it.
						if(action.DoNotSpawnList.Contains(monster.NetID)) continue;
						
						StartCoroutine(ActivateMonsterCoroutine(monster));
						break;
					}
				}
				else
				{
					StartCoroutine(ActivateMonsterCoroutine(monster));
				}
			}
			
			if(m_groupActionScript != null)
			{
				// The group's player-HP check runs as its own coroutine on this object.
				StartCoroutine(m_groupActionScript.TryActDependOnPlayerHp());
			}
		}
		
		/// <summary>
		/// Coroutines run on this object, so deactivating the substage before the delay ends stops
		/// the spawn.
		/// </summary>
		private IEnumerator ActivateMonsterCoroutine(CreatureScript monsterScript)
		{
			if (!m_activateForCheat)
			{
				// Cheat activation skips the delay.
				yield return new WaitForSeconds(monsterScript.m_spawnDelay);
			}

			// Standing monsters were initialized in PrepareMonster and only lose their protection
			// here; the rest are initialized now.
			if(ShouldAlreadyStand(monsterScript))
			{
				monsterScript.IsInvincible = false;
				monsterScript.ExcludeToBeTarget = false;
			}
			else
			{
				InitMonster(monsterScript);
			}
			
			ActivateMonster(monsterScript);
		}
		
		public void ActivateMonster(CreatureScript monsterScript)
		{
			if(monsterScript == null) return;

			// Position and facing are chosen only on the host; other machines skip Spawn and go
			// straight to AI setup.
			if(Engine.Engine.Instance.IsHost)
			{
				Vector3 offsetPosition = monsterScript.Position;
				// m_spawnNearByPlayer moves the spawn near the player, and m_spawnPositionOption
				// can then override it again.
				if(monsterScript.m_spawnNearByPlayer) // 더미 몬스터일 경우
				{
					offsetPosition = GetNearByPlayerPosition(monsterScript);
				}
				
				// 몬스터의 특정 배치 옵션
				switch(monsterScript.m_spawnPositionOption)
				{
					case SpawnPositionOption.NearByPlayer:
						offsetPosition = GetNearByPlayerPosition(monsterScript);
						break;
					case SpawnPositionOption.NearByTarget:
						// NearByTarget samples a point around m_nearSpawnTarget using the
						// monster's spawn offset.
						offsetPosition = Util.SampleWarpPositionDecreasingOffset(monsterScript.m_nearSpawnTarget.position, monsterScript.SpawnOffset);
						break;
				}

				float yRot;
				
				// Fixed-rotation, boss and climbing monsters keep their own facing; others turn
				// toward the player.
				if (monsterScript.m_fixSpawnRotation || CreatureTypeHelper.IsBoss(monsterScript.CreatureType) || monsterScript.m_isSpawnClimbing)
				{
					yRot = monsterScript.RotationY;
				}
				else
				{
					Vector3 toPlayerVector = Engine.Engine.Instance.Player.Position - offsetPosition;
					// The height difference is dropped so the monster turns only around the
					// vertical axis; with the player at (3,5,4) from the spawn, the direction
					// becomes (0.6,0,0.8).
					toPlayerVector.y = 0.0f;
					toPlayerVector.Normalize();
					yRot = CommonMath.ToDegree(toPlayerVector);
				}
				
				monsterScript.Spawn(offsetPosition, yRot, monsterScript.DealsWhenSpawn);
			}
			
			
			monsterScript.InitAI();
			monsterScript.ShouldShowHpGauge = true; // HP Gauge를 보이게 함
		}
		
		// 몬스터 초기화 이전에는 스크립트 정보를 알지 못하기 때문에 이런 형태로 구현함
		private Vector3 GetNearByPlayerPosition(CreatureScript monsterScript)
		{
			Vector3 targetPosition;
			
			// m_offsetIgnoreSpawnDelay uses where the player stood when the substage was enabled,
			// not where the player is after the delay.
			if(monsterScript.m_offsetIgnoreSpawnDelay)
			{
				targetPosition = m_onEnabledPlayerPosition;
			}
			else
			{
				targetPosition = Engine.Engine.Instance.Player.Position;
			}
			
			return Util.SampleWarpPositionDecreasingOffset(targetPosition, monsterScript.SpawnOffset);
		}

		// Update is called once per frame
		void Update ()
		{
			// Clear checks run only while the substage object is active.
			m_subStage.Update();
		}

		public bool Activate
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
		
		/// <summary>
		/// True also makes spawn coroutines skip their delay; false hides the substage.
		/// </summary>
		public bool ActivateForCheat
		{
			set
			{
				m_activateForCheat = value;
				Activate = value;
			}
		}

		public int MonsterCount
		{
			get { return m_monsters.Count; }
		}

		public CreatureScript GetMonster(int index)
		{
			return m_monsters[index];
		}

		public SubStage SubStage
		{
			get { return m_subStage; }
		}

		/// <summary>
		/// Number of monsters left at or below which SubStage counts this substage as cleared.
		/// </summary>
		public int ClearMonsterCount
		{
			get { return m_clearWhenLeftMonsterIs; }
		}

		/// <summary>
		/// Called once by SubStage when it first counts as cleared; fires every clear socket with
		/// the player as activator.
		/// </summary>
		public void Cleard()
		{
			
			foreach(var socket in m_clearReceiveSockets)
				socket.Activate(Engine.Engine.Instance.Player, gameObject);
		}

		/// <summary>
		/// Any activator and any event index turn the substage on, unlike StageScript, which reacts
		/// only to the player.
		/// </summary>
		public override void TriggerActivate(Assets.Script.Engine.CreatureScript activator, GameObject trigger, int eventIndex)
		{
			Activate = true;
		}

		protected override string[] GetEventNames()
		{
			return new []{"Activate"};
		}
		
		public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
		{
			get
			{
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Substage block cleared", m_clearReceiveSockets);
			}
		}

		public void EventReceiverSocketsCleaning()
		{
			if(m_clearReceiveSockets == null) return;
			m_clearReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_clearReceiveSockets);
		}

		/// <summary>
		/// Stores the id used for elemental data and passes it to every respawn manager below,
		/// including inactive ones.
		/// </summary>
		public void SetStageId(int stageId)
		{
			m_stageId = stageId;
			
			RespawnManagerScript[] respawnManagerScripts = GetComponentsInChildren<RespawnManagerScript>(true);
			foreach(var respawnManagerScript in respawnManagerScripts)
				respawnManagerScript.StageId = m_stageId;
		}
	}
}
