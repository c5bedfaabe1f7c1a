/*
 * Runs one wave of monsters as a component that stays inactive until activated. After Init builds
 * its pool of spawn-location indices, each SpawnCreature call picks the first unfinished Monsters
 * entry, rolls its spawn chance and resolves a location. The overload then counts the spawn,
 * instantiates either a prefab monster or a ranker clone, and tracks it in m_spawnCreatures.
 * Process prunes dead creatures, turns the trigger off once the group is done, and refills
 * repeating groups on a timer. IsDone, IsSpawnDone and IsAllDead read the tracked list and the
 * per-entry counts, and the first two latch once true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

namespace Assets.Script
{
	public class MonsterSpawnGroup : MonoBehaviour, IEventReceiverContainer
	{
		#region 몹 스폰에 관계된 변수입니다.
		/// <summary>
		/// Compared against the tracked creature count, so entries with IgnoreInProcess never count
		/// toward this cap.
		/// </summary>
		public int           MaxMonsterInScene; 
		/// <summary>
		/// Counted down in place by DecreaseDelay, so the configured delay is used up the first
		/// time it runs and can go below zero.
		/// </summary>
		public float         Delay;
		
		[Header("몬스터 잔존 카운트(Left Count) 만큼 기다린다")]
		public bool          WaitAllDead=false; 	// 전체 기다릴 것인가 말 것인가.
		[When("WaitAllDead",true)]
		public int           LeftCount;
		/// <summary>
		/// Init removes this many indices at random from the location pool; it must not exceed the
		/// location count, since RemoveAt on an emptied list throws.
		/// </summary>
		public int           VanLocationCount;
		public bool          MyTeam;
		public int            GoldIncPercent;
		public CameraTracingType	m_cameraTracing;
		[When("m_cameraTracing", typeof(CameraTracingType), true, new int[] { 0 })]
		public float				m_cameraTracingMin;
		[When("m_cameraTracing", typeof(CameraTracingType), true, new int[] { 0 })]
		public float				m_cameraTracingMax;
		[When("m_cameraTracing", typeof(CameraTracingType), true, new int[] { 0 })]
		public bool					m_cameraTracingCheckInScreenFlag = true;
		private TriggerScript m_triggerScript;
		/// <summary>
		/// Random and RandomOnce draw from this pool, and RandomOnce also removes what it draws, so
		/// the pool only shrinks after Init.
		/// </summary>
		private List<int>   m_validLocationIndices;	// 출현 가능한 위치들을 담는다.
		#endregion
		
		/// <summary>
		/// Pruned by RemoveDeadMonsters; its count drives IsMaxMonsterInScene, the WaitAllDead
		/// check and IsAllDead.
		/// </summary>
		protected readonly List<CreatureScript> m_spawnCreatures = new List<CreatureScript>(); // SPAWN 시에 추가된다.
		/// <summary>
		/// Latched by IsSpawnDone for non-repeating groups so later calls skip the per-entry scan.
		/// </summary>
		protected bool m_isSpawnDone;
		/// <summary>
		/// Latched by IsDone; once true it stays true even if more creatures die or spawn.
		/// </summary>
		private bool m_isDone=false;
		
		/// <summary>
		/// Shared cursor passed by ref to every Sequence or SequenceRange entry, so all such
		/// entries advance one common position.
		/// </summary>
		private int m_currentSpawnLocationIndex = 0;
		/// <summary>
		/// Applied as the level of every creature this group spawns; Init sets it, and
		/// SetCreatureLevel can replace it before spawning.
		/// </summary>
		protected Level m_creatureLevel = Level.Invalid;
		public MonsterPrefabInfo[] Monsters;
		
		public bool					HideNextWaveUI;
		public bool					RepeatThisGroup = false;
		public float				SpawnIntervalWhenRepeat = 10.0f;	// 몬스터 스폰 그룹 리필 간격
		/// <summary>
		/// Accumulates unhalted delta time and is reset to zero whenever the spawn counts are
		/// refilled.
		/// </summary>
		private float				m_elapsedRepeatSpawnInterval = 0.0f;	// 몬스터 스폰그룹 리필 초 측정용
		
		/// <summary>
		/// Passed to StageElementTable together with the map id to choose the elemental data of
		/// each spawned creature.
		/// </summary>
		public int SpawnId { get; set; }
		
		private void Awake()
		{
			// The trigger is cached before the object deactivates itself, so OnEnable and
			// DisableTrigger can still reach it later.
			m_triggerScript = gameObject.GetComponentInChildren<TriggerScript>();
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Example: length 5 and VanLocationCount 2 start from {0,1,2,3,4} and leave three random
		/// survivors such as {0,2,4}.
		/// </summary>
		public void Init(int length, Level creatureLevel)
		{
			m_validLocationIndices = new List<int>();
			for (int i = 0; i < length; i++)
				m_validLocationIndices.Add(i);

			for (int i = 0; i < VanLocationCount; i++)
			{
				int index = UnityEngine.Random.Range(0, m_validLocationIndices.Count);
				m_validLocationIndices.RemoveAt(index);
			}

			m_creatureLevel = creatureLevel;
		}

		/// <summary>
		/// 이 스크립트가 붙어 있는 객체가 활성화 될 때.
		/// </summary>
		void OnEnable()
		{
			// Runs on every activation; re-enables the trigger that DisableTrigger may have turned
			// off, then pushes this group's camera and gold settings into the shared Engine state.
			if (null != m_triggerScript)
			{
				m_triggerScript.gameObject.SetActive(true);
			}
			
			ActivateCameraTracing();

			Engine.Engine.Instance.CombatRecorder.WinGoldQuantity.SetGoldIncPercent( GoldIncPercent );
		}

		public void Process()
		{
			// Pruning comes first so the WaitAllDead comparison inside IsDone sees only live
			// creatures.
			RemoveDeadMonsters();

			if (IsDone())
			{
				DisableTrigger();
			}

			ProcessRepeatGroup();
		}

		/// <summary>
		/// Only repeating groups refill; because the timer grows only while user control is not
		/// halted, a halt postpones the refill. With a 10 second interval and 0.5 second frames,
		/// counts reset every 20 frames.
		/// </summary>
		void ProcessRepeatGroup()
		{
			if (!RepeatThisGroup)
			{
				return;
			}

			if (Engine.Engine.Instance.UserControlHalt.Halt)
			{
				return;
			}

			m_elapsedRepeatSpawnInterval += Engine.Engine.Instance.DeltaTime;

			if (m_elapsedRepeatSpawnInterval >= SpawnIntervalWhenRepeat)
			{
				// Any overshoot past the interval is dropped, so refills never run early to catch
				// up.
				m_elapsedRepeatSpawnInterval = 0.0f;

				for (int i = 0; i < Monsters.Length; i++)
				{
					Monsters[i].ResetSpawnCount();
				}
			}
		}

		public bool IsMaxMonsterInScene()
		{
			return m_spawnCreatures.Count >= MaxMonsterInScene;
		}

		private void ActivateCameraTracing()
		{
			Engine.Engine.Instance.CameraTracing.TracingType = m_cameraTracing;
			Engine.Engine.Instance.CameraTracing.ControlDistMin = m_cameraTracingMin;
			Engine.Engine.Instance.CameraTracing.ControlDistMax = m_cameraTracingMax;
			Engine.Engine.Instance.CameraTracing.CheckIsInScreenFlag = m_cameraTracingCheckInScreenFlag;
		}

		public float GetDelay() { return Delay; }
		/// <summary>
		/// Subtracts the engine frame time rather than Unity's own delta, so the countdown follows
		/// the engine's clock.
		/// </summary>
		public void DecreaseDelay() { Delay -= Engine.Engine.Instance.DeltaTime; }

		/// <summary>
		/// 객체 리스트에서 죽은 몬스터를 실제로 리스트에서 삭제한다.
		/// </summary>
		public void RemoveDeadMonsters()
		{
			
			// The index only advances when nothing was removed, because RemoveAt shifts the next
			// entry into the current slot.
			int i = 0;
			while (i < m_spawnCreatures.Count)
			{
				// Entries that Util.IsNull reports are dropped along with dead ones.
				if (Util.IsNull(m_spawnCreatures[i]) || m_spawnCreatures[i].IsDead)
				{
					m_spawnCreatures.RemoveAt(i);
					continue;
				}
				++i;
			}
		}

		/// <summary>
		/// 몬스터가 전부 죽었는가. m_spawnCreatures 가 0개이면 전부 죽은 것으로.
		/// </summary>
		public bool IsAllDead()
		{
			// A repeating group never reports all dead, because its IsDone is always false.
			if (!IsDone())
				return false;

			return m_spawnCreatures.Count == 0;
		}

		public void DisableTrigger()
		{
			if (null != m_triggerScript)
			{
				m_triggerScript.gameObject.SetActive(false);
			}
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}
		
		public IEnumerator DeactivateWithDelay(float delay)
		{
			yield return new WaitForSeconds( delay );
			gameObject.SetActive(false);
		}
		
		public void SetCreatureLevel(Level creatureLevel)
		{
			m_creatureLevel = creatureLevel;			
		}
		
		public void Activate()
		{			
			// SetActive runs OnEnable, which applies camera and gold settings, before the sockets
			// fire.
			gameObject.SetActive(true);
			ActivateSockets( Engine.Engine.Instance.Player, gameObject );
		}

		/// <summary>
		/// Fires every configured socket with the player as owner and this group's object as
		/// source; a null or empty array does nothing.
		/// </summary>
		private void ActivateSockets(CreatureScript owner, GameObject go)
		{
			if (null == m_activateSockets || 0 == m_activateSockets.Length)
				return;

			for (int i = 0; i < m_activateSockets.Length; ++i)
			{
				EventReceiveSocket eventReceiver = m_activateSockets[i];
				eventReceiver.Activate(owner, go);
			}
		}

		public string Name {
			get { return gameObject.name; }
		}

		/// <summary>
		/// Throws once the pool is empty, for example after RandomOnce has drawn every index.
		/// </summary>
		private int GetRandomSpawnLocationIndex()
		{
			if (m_validLocationIndices.Count == 0)
				throw new System.Exception("Valid Location Count is zero");

			return m_validLocationIndices[UnityEngine.Random.Range(0, m_validLocationIndices.Count)];
		}

		protected int GetSpawnLocation(AbstractSpawnLocationInfo si)
		{
			switch (si.SpawnLocationIndexType)
			{
				case LocationIndexType.Random:	return GetRandomSpawnLocationIndex();
				// The drawn value is located in the pool and removed, so neither Random nor
				// RandomOnce can return it again; pool values are unique, so at most one position
				// matches.
				case LocationIndexType.RandomOnce:
					{
						int index = GetRandomSpawnLocationIndex();
						
						int listIndex = -1;
						for (int i = 0; i < m_validLocationIndices.Count; i++)
						{
							if (m_validLocationIndices[i] == index)
								listIndex = i;
						}
						
						m_validLocationIndices.RemoveAt(listIndex);
						
						return index;
					}
				case LocationIndexType.RandomRange:
					{				
						// The integer Random.Range excludes its maximum, so one is added; min 2
						// and max 4 yield 2, 3 or 4.
						int max = si.LocationIndexRandomRangeMax + 1;

						return UnityEngine.Random.Range(si.LocationIndexRandomRangeMin, max);
					}
				case LocationIndexType.Sequence:
				case LocationIndexType.SequenceRange:
						// The entry computes the next index from the current pool size and moves
						// the shared cursor.
						return si.NextSpawnLocationIndex(m_validLocationIndices.Count, ref m_currentSpawnLocationIndex);
				case LocationIndexType.Index:		return si.SpawnLocationIndex;
			}

			// Any other index type yields -1.
			return -1;
		}

		/// <summary>
		/// 이 그룹 내에 몬스터가 다 스폰되었는지 묻는것에 대한 내부적인 구현
		/// </summary>
		public virtual bool IsDone()
		{
			// Repeating groups never finish, so the manager never advances past them by
			// completion.
			if (RepeatThisGroup)
			{
				return false;
			}

			if (m_isDone)
				return true;

			// Every entry must have spawned its full count before the group can be done.
			foreach (MonsterPrefabInfo info in Monsters)
			{
				if (!info.IsDone())
					return false;
			}

			if (WaitAllDead)
				m_isDone = m_spawnCreatures.Count <= LeftCount;
			else
				m_isDone = true;

			return m_isDone;
		}

		/// <summary>
		/// Returns the first unfinished entry, so entries spawn strictly in array order; entry 1
		/// starts only after entry 0 is exhausted.
		/// </summary>
		private int SelectSpawnIndex()
		{
			for (int i = 0; i < Monsters.Length; ++i)
			{
				if (Monsters[i].IsDone())
				{
					continue;
				}
				return i;
			}

			return -1;
		}

		public virtual CreatureScript SpawnCreature(Transform[] spawnLocations)
		{
			int spawnIndex = SelectSpawnIndex();
			if (-1 == spawnIndex)
			{
				return null;
			}

			MonsterPrefabInfo monster = Monsters[spawnIndex];

			// A failed roll returns null without using up a spawn count, so the same entry is
			// tried again on a later call.
			if (!Util.RandomSuccess(monster.SpawnChance))
			{
				// NOTE: 스폰 확률로 인해서 이번에는 스폰되지 못한다.
				return null;
			}

			int spawnLocation = GetSpawnLocation(monster);
			// Each host-side spawn takes a fresh network id from the engine.
			NetID netId = new NetID(Engine.Engine.Instance.GetDynamicCreatureNetID());

			return SpawnCreature(spawnLocations, spawnLocation, spawnIndex, netId, true);
		}
		
		/// <summary>
		/// Counts, instantiates, starts the spawn and records the creature; with isHost false no
		/// packet is sent, so a spawn can be replayed with a given location, entry and NetID
		/// without sending it again.
		/// </summary>
		public CreatureScript SpawnCreature(Transform[] spawnLocations, int spawnLocation, int spawnIndex, NetID netID, bool isHost)
		{
			if (Monsters[spawnIndex].IsDone())
			{
				return null;
			}

			// The count rises before instantiation, so a null result, such as a missing prefab,
			// still uses up a count and cannot stall the entry.
			Monsters[spawnIndex].IncreaseSpawnCount();

			MonsterPrefabInfo spawnInfo		= Monsters[spawnIndex];
			CreatureScript result = null;
			
			if (spawnInfo.SpawnRanker)
			{
				result = SpawnRanker(spawnInfo, spawnLocations, spawnLocation, netID);
			}
			else
			{
				result = SpawnMonster(spawnInfo.MonsterPrefab, spawnLocations, spawnLocation, netID);
			}
			
			if (null == result)
			{
				return null;
			}

			result.Spawn(result.Position, result.RotationY, result.DealsWhenSpawn, null, true, false);

			// Untracked creatures do not count toward MaxMonsterInScene, LeftCount or IsAllDead.
			if (false == spawnInfo.IgnoreInProcess)
			{
				m_spawnCreatures.Add(result);
			}
			
			if (isHost && CombatTypeHelper.IsNetworkPlay(Engine.Engine.Instance.CombatType))
			{
				Engine.Engine.Instance.Network.Send( new DefenceWaveMonsterSpawnPacket(spawnLocation, spawnIndex, netID), true );
			}

			return result;
		}

		/// <summary>
		/// Values 0 to 9 index the ranker info array in SpawnRanker; MySelf lies outside that range
		/// and is checked explicitly.
		/// </summary>
		public enum RankerType
		{
			/// <summary>
			/// 최고 랭커
			/// </summary>
			TopRanker,
			
			/// <summary>
			/// 2랭커
			/// </summary>
			Ranker2,
			
			/// <summary>
			/// 3랭커
			/// </summary>
			Ranker3,
			
			/// <summary>
			///  4랭커
			/// </summary>
			Ranker4,
			
			/// <summary>
			///  5랭커
			/// </summary>
			Ranker5,
			
			/// <summary>
			///	6랭커
			/// </summary>
			Ranker6,
			
			/// <summary>
			///	7랭커
			/// </summary>
			Ranker7,
			
			/// <summary>
			/// 8랭커
			/// </summary>
			Ranker8,
			
			/// <summary>
			/// 9랭커
			/// </summary>
			Ranker9,

			/// <summary>
			/// (최)후의 랭커
			/// </summary>
			Ranker10,
			
			/// <summary>
			///	자기 자신
			/// </summary>
			MySelf = 100,
		}
		
		/// <summary>
		/// Settings that SpawnRanker copies field by field onto the spawned ranker; the die camera
		/// fields are copied only when m_dieSlowMotion is set.
		/// </summary>
		[Serializable]
		public class RankerSpawnCutscene
		{
			public AnimationClip[]	m_spawnCameraAnimationClip;
			public string[]			m_userDefineSpawnAnimations;
			public bool				m_bossDirectionEnabled;
			[When("m_bossDirectionEnabled", true)]
			public CameraCutSceneEventReceiver.BossDirectionData	m_bossDirectionData;
			public bool				m_vibrateWhenDie				= false;
			public bool				m_enableBossClearSound			= false;
			public bool				m_dieSlowMotion;
			[When("m_dieSlowMotion", true)]
			public bool				m_dieSlowMotionMultiPlay		= false;
			[When("m_dieSlowMotion", true)]
			public float			m_dieSlowScale					= 0.2f;
			[When("m_dieSlowMotion", true)]
			public float			m_dieSlowTime					= 1.5f;
			[When("m_dieSlowMotion", true)]
			public float			m_dieSlowFadeoutTime			= 0.0f;
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraFromPlayer			= true;						// 플레이어에서 시작하는가
			[When("m_dieSlowMotion", true)]
			public AnimationClip[]	m_dieCameraAnimationClip;									// 플레이어 죽음 -> (Spawn 커트씬) -> 보스 죽음시 커트신 재생 애니메이션 클립
			[When("m_dieSlowMotion", true)]
			public float			m_dieCameraTargetFollowTime		= -1.0f;					// 커트씬 재생중, 타겟을 따라다니는 시간
			[When("m_dieSlowMotion", true)]
			public float			m_dieCameraInterpolationTime	= 0.0f;						// 카메라가 다시 플레이어쪽으로 돌아오는 시간
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraStopUserControl		= false;					// 플레이어 조작 중지
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraStopBattle			= false;					// 전투 중지
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraNoDamage				= false;					// 데미지 입지 않도록
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraEnabledCharacterMarke= false;					// 캐릭터 확인하기 점선 보여주기
			[When("m_dieSlowMotion", true)]
			public bool				m_dieCameraHideUI				= false;					// 컷씬시에 UI 감추기 유무
		}

		/// <summary>
		/// One spawn entry; IsDone, Count, ResetSpawnCount, IncreaseSpawnCount and the location
		/// index settings come from the base class.
		/// </summary>
		[Serializable]
		public class MonsterPrefabInfo : AbstractSpawnLocationInfo
		{
			public GameObject	MonsterPrefab;
			/// <summary>
			/// Percentage passed to Util.RandomSuccess on each host spawn attempt; 100 always
			/// spawns.
			/// </summary>
			[Range(0,100)]
			public int			SpawnChance = 100;
			public bool			IgnoreInProcess;
			public bool			SpawnRanker;
			[When("SpawnRanker", true)]
			public RankerType	RankerType;
			[When("SpawnRanker", true)]
			public RankerSpawnCutscene RankerSpawnCutscene;
			[When("SpawnRanker", true)]
			public int			LevelTableID;
		}
		#region implement IEventReceiverContainer
		/// <summary>
		/// Exposes the single activation socket array under one name.
		/// </summary>
		public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
		{
			get
			{
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Monster Spawn", m_activateSockets);
			}
		}
		
		public bool Activated { get; set; }
		
		public EventReceiveSocket[] m_activateSockets;
		#endregion
		
		#region implement EventReceiverSocketsCleaner
		/// <summary>
		/// Replaces the socket array with the cleaner's result.
		/// </summary>
		public void EventReceiverSocketsCleaning()
		{
			m_activateSockets = EventReceiverSocketsCleaner.Cleaning(m_activateSockets);
		}
		#endregion

		/// <summary>
		/// Builds the creature from a clone of ranker or player data so it looks like that player.
		/// MySelf, a missing ranker array or one too short falls back to the player; with three
		/// rankers, Ranker5 (index 4) uses the player.
		/// </summary>
		private CreatureScript SpawnRanker(MonsterPrefabInfo spawnInfo, Transform[] spawnLocations, int spawnLocation, NetID netID)
		{
			RankerType rankerType = spawnInfo.RankerType;

			// 인피니 타워 순위 데이터로 정보 채우기
			CreatureInfo info;
			LatWeekRankerInfo[] infinityTowerRankerInfos = Engine.Engine.Instance.InfinityTowerRankerInfos;
			if (rankerType == RankerType.MySelf || infinityTowerRankerInfos == null || infinityTowerRankerInfos.Length <= (int)rankerType)
			{
				info = Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID();
			}
			else
			{
				info = infinityTowerRankerInfos[(int)rankerType].CreatureInfo.CloneInvalidNetID();
			}
			// NetID and Level are written onto a copy, so the ranker array keeps its own values.
			info.NetID = netID;
			info.Level = m_creatureLevel;

			// 생성하기
			Transform t = spawnLocations[spawnLocation];
			// Unlike SpawnMonster, this path does not clamp spawnLocation to the array length.
			CreatureScript spawnedRanker = Engine.Engine.Instance.InstantiateCreature(info.ClassID, t.position, t.rotation.eulerAngles.y);

			// ranker spawn 시에 몬스터 스폰에서 이어받을 컷씬정보를 다시 덮어씀.
			RankerSpawnCutscene cutsceneInfo = spawnInfo.RankerSpawnCutscene;
			spawnedRanker.m_bossDirectionEnabled		= cutsceneInfo.m_bossDirectionEnabled;
			spawnedRanker.m_bossDirectionData			= cutsceneInfo.m_bossDirectionData;
			spawnedRanker.m_spawnCameraAnimationClip	= cutsceneInfo.m_spawnCameraAnimationClip;
			spawnedRanker.m_userDefineSpawnAnimations	= cutsceneInfo.m_userDefineSpawnAnimations;
			spawnedRanker.m_dieSlowMotion				= cutsceneInfo.m_dieSlowMotion;
			// When slow motion is off, the die camera fields keep the instantiated creature's own
			// values.
			if (cutsceneInfo.m_dieSlowMotion)
			{
				spawnedRanker.m_dieSlowMotionMultiPlay			= cutsceneInfo.m_dieSlowMotionMultiPlay;
				spawnedRanker.m_dieSlowScale					= cutsceneInfo.m_dieSlowScale;
				spawnedRanker.m_dieSlowTime						= cutsceneInfo.m_dieSlowTime;
				spawnedRanker.m_dieSlowFadeoutTime				= cutsceneInfo.m_dieSlowFadeoutTime;
				spawnedRanker.m_dieCameraFromPlayer				= cutsceneInfo.m_dieCameraFromPlayer;
				spawnedRanker.m_dieCameraAnimationClip			= cutsceneInfo.m_dieCameraAnimationClip;
				spawnedRanker.m_dieCameraTargetFollowTime		= cutsceneInfo.m_dieCameraTargetFollowTime;
				spawnedRanker.m_dieCameraInterpolationTime		= cutsceneInfo.m_dieCameraInterpolationTime;
				spawnedRanker.m_dieCameraStopUserControl		= cutsceneInfo.m_dieCameraStopUserControl;
				spawnedRanker.m_dieCameraStopBattle				= cutsceneInfo.m_dieCameraStopBattle;
				spawnedRanker.m_dieCameraNoDamage				= cutsceneInfo.m_dieCameraNoDamage;
				spawnedRanker.m_dieCameraEnabledCharacterMarke	= cutsceneInfo.m_dieCameraEnabledCharacterMarke;
				spawnedRanker.m_dieCameraHideUI					= cutsceneInfo.m_dieCameraHideUI;
			}
			spawnedRanker.m_vibrateWhenDie				= cutsceneInfo.m_vibrateWhenDie;
			spawnedRanker.m_enableBossClearSound		= cutsceneInfo.m_enableBossClearSound;
			spawnedRanker.HasNameMark = true;
			spawnedRanker.m_levelTableID = spawnInfo.LevelTableID;
			spawnedRanker.HideIndicator = true;
			// Elemental data is computed after instantiation because the lookup takes the spawned
			// creature.
			info.ElementalType		= StageElementTable.GetElementalType(Engine.Engine.Instance.MapID.RawValue, SpawnId, spawnedRanker);
			info.ElementalInfos		= StageElementTable.CreateElementalInfo(Engine.Engine.Instance.MapID.RawValue, SpawnId, spawnedRanker);

			// 컨트롤러 초기화, 나머지
			spawnedRanker.InitCreature(info, Engine.Engine.Instance.IsHost, false, MyTeam, true, CreatureShaderUtil.LightQuality.OnePixelLight, true, false, false, -1, null, false, KillChildrenOption.None, false);
			// Rankers run the PvpPlayer AI rather than the monster AI that SpawnMonster uses.
			spawnedRanker.InitAI(SystemAIType.PvpPlayer, Vector3.zero, 0);
			spawnedRanker.EnableMonsterWay(); 
			return spawnedRanker;
		}

		private CreatureScript SpawnMonster(GameObject monsterPrefab, Transform[] spawnLocations, int spawnLocation, NetID netID)
		{
			// Returns null without touching the scene; the caller has already counted the spawn.
			if (null == monsterPrefab)
			{
				return null;
			}

			// Only an index past the end is clamped, falling back to the first position; with 4
			// positions, index 6 spawns at position 0.
			if (spawnLocation >= spawnLocations.Length)
			{
				spawnLocation = 0;
			}
			Transform t = spawnLocations[spawnLocation];
			
			GameObject go = (GameObject)Instantiate(monsterPrefab, t.position, t.rotation);
			CreatureScript cs = go.GetComponent<CreatureScript>();
			// The climbing preset is applied before InitCreature initialises the creature.
			if (cs.m_isSpawnClimbing)
			{
				Util.PresetBeforeClimbingSpawn(cs);
			}
			cs.HideIndicator = true;
			
			// Identity and max HP come from the instantiated component, the level from this group,
			// and experience starts at zero.
			CreatureInfo info = new CreatureInfo(
												cs.CreatureType
												, ""
												, cs.Name
												, cs.ClassID
												, netID
												, cs.Stat.m_maxHp
												, m_creatureLevel
												, new Exp(0)
												, null
												, new SkillGrownID[0]
												, new TimeOptionInfo[0]
												, StageElementTable.GetElementalType(Engine.Engine.Instance.MapID.RawValue, SpawnId, cs)
												, StageElementTable.CreateElementalInfo(Engine.Engine.Instance.MapID.RawValue, SpawnId, cs)
												);

			cs.InitCreature(info, Engine.Engine.Instance.IsHost, false, MyTeam, true, CreatureShaderUtil.LightQuality.OnePixelLight, false, false, false, -1, null, true, KillChildrenOption.None, false);
			
			cs.InitAI();
			
			return cs;
		}

		/// <summary>
		/// Sums every entry's Count, including entries with IgnoreInProcess.
		/// </summary>
		public virtual int GetTotalCount()
		{
			int result = 0;
			foreach (MonsterPrefabInfo monsterInfo in Monsters)
			{
				result += monsterInfo.Count;
			}
			return result;
		}

		/// <summary>
		/// Only non-repeating groups latch, because a repeating group's counts can be refilled and
		/// spawning resumes.
		/// </summary>
		public virtual bool IsSpawnDone()
		{
			if (m_isSpawnDone)
			{
				return true;
			}
			
			for (int i = 0; i < Monsters.Length; ++i)
			{
				if (!Monsters[i].IsDone())
				{
					return false;
				}
			}
			
			if (!RepeatThisGroup)
			{
				m_isSpawnDone = true;
			}
			
			return true;
		}

		/// <summary>
		/// Adds into the caller's array, indexed by ReportInfo. Entries without a prefab or
		/// component, or marked ExcludeGainExp, are skipped, and types not listed only add to the
		/// total.
		/// </summary>
		public void GetMonsterCountInfo(int[] countInfo)
		{
			foreach (MonsterPrefabInfo monsterInfo in Monsters)
			{
				if (null == monsterInfo.MonsterPrefab)
				{
					continue;
				}
				CreatureScript creatureScript = monsterInfo.MonsterPrefab.GetComponent<CreatureScript>();
				if (null == creatureScript)
				{
					continue;
				}
				if(creatureScript.ExcludeGainExp)
				{
					continue;
				}

				countInfo[(int)ReportInfo.Totmonstercnt] += monsterInfo.Count;

				switch( creatureScript.CreatureType )
				{
				case CreatureType.Monster:
					countInfo[(int)ReportInfo.Monstercnt] += monsterInfo.Count;
					break;

				case CreatureType.SemiBossMonster:
					countInfo[(int)ReportInfo.Subbosscnt] += monsterInfo.Count;
					break;

				case CreatureType.BossMonster:
					countInfo[(int)ReportInfo.Hostonstercnt] += monsterInfo.Count;
					break;

				case CreatureType.RaidBossMonster:
					countInfo[(int)ReportInfo.Raidbossmoncnt] += monsterInfo.Count;
					break;

				case CreatureType.ChapterBossMonster:
					countInfo[(int)ReportInfo.Openbossmoncnt] += monsterInfo.Count;
					break;
				}
			}
		}

		/// <summary>
		/// Collects matching components from the prefabs, not live instances. The count starts at
		/// the list's current size, so maxCount caps the whole list: with 3 already present and
		/// maxCount 5, at most 2 are added.
		/// </summary>
		public void FindMonsters(ref IList<CreatureScript> creatures, Predicate<CreatureScript> predicate, int maxCount)
		{
			int count = creatures.Count;

			for (int i = 0; i < Monsters.Length; ++i)
			{
				if (Monsters[i] == null || Monsters[i].MonsterPrefab == null)
					continue;

				CreatureScript cs = Monsters[i].MonsterPrefab.GetComponent<CreatureScript>();

				if (cs == null)
					continue;

				if (!predicate(cs))
					continue;

				creatures.Add(cs);
				++count;

				if (maxCount <= count)
					return;
			}
		}
	}
}
