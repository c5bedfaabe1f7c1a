/*
 * Runs a sequence of monster waves taken from the child MonsterSpawnGroup components, which are
 * sorted by name and numbered with a SpawnId. Begin or trigger event 1 activates the current
 * group, and Update then processes it each frame. On the host it spawns every SpawnInterval
 * seconds, once the group delay has run out, while the group is under its creature cap. A spawn
 * call on a finished group moves to the next group instead, unless automatic advance is off. In
 * cheat mode it spawns every frame and kills each creature at once.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
	public class MonsterSpawnManagerScript : AbstractTriggerEventReceiver
	{
		public TextAsset m_revisionTableFile;
		/// <summary>
		/// Passed with the revision file to MapRevisionTable, which supplies per-group adjustments
		/// and creature levels.
		/// </summary>
		public int m_revisionTableSeq;
		/// <summary>
		/// When set, both Begin overloads return early, and only trigger event 1 starts spawning.
		/// </summary>
		public bool BeginByEvent;

		/// <summary>
		/// When set, timed spawning is off and creatures come only from trigger event 0, unless
		/// cheat mode is active.
		/// </summary>
		public bool SpawnByEvent;
		[When("SpawnByEvent", false)]
		public float SpawnInterval;

		public Transform[] SpawnPositions;

		private readonly List<MonsterSpawnGroup> m_groups = new List<MonsterSpawnGroup>();

		/// <summary>
		/// Grows by frame time once the delay and cap checks pass, and is reset after every
		/// SpawnCreature call, even one that spawned nothing.
		/// </summary>
		private float m_spawnTime;

		private int m_currentMonsterGroupIndex;
		public int CurrentGroupIndex
		{
			get { return m_currentMonsterGroupIndex; }
		}

		public int LastGroupIndex
		{
			get { return m_groups.Count - 1; }
		}

		/// <summary>
		/// True only when the current group is all dead and it is also the last group.
		/// </summary>
		public bool IsOver
		{
			get
			{
				if (IsCurrentMonsterGroupAllDead())
					return IsLastGroup;

				return false;
			}
		}

		public int TotalMonsterGroupCount
		{
			get { return m_groups.Count; }
		}

		public bool IsLastGroup
		{
			get { return m_currentMonsterGroupIndex >= m_groups.Count - 1; }
		}

		public MonsterSpawnGroup CurrentMonsterGroup
		{
			get
			{
				if (m_currentMonsterGroupIndex >= m_groups.Count)
					return null;
					
				return m_groups[m_currentMonsterGroupIndex];
			}
		}
		
		/// <summary>
		/// 몬스터를 다음 그룹으로 자동으로 넘길 것인가.
		/// </summary>
		private bool m_moveToNextGroupAutomatically = true;
		/// <summary>
		/// Gates Update; Stop clears it, and the Begin overloads, BeginByEventTrigger and
		/// ActivateAllForCheat set it.
		/// </summary>
		private bool m_begin;

		private MapRevisionTable m_revisionTable;

		private bool m_activateForCheat;
		
		protected override void AwakeImpl() 
		{
			if (null != m_revisionTableFile)
				m_revisionTable = new MapRevisionTable(m_revisionTableFile, m_revisionTableSeq);
			
			// Groups load in Awake so that Start can already total their monster counts.
			LoadSpawnGroup();
		}

		public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
		{
			switch (eventIndex)
			{
				case 0:
					SpawnCreature();
					break;
				case 1:
					BeginByEventTrigger();
					break;
				case 2:
					Stop();
					break;
			}
		}

		protected override string[] GetEventNames()
		{
			return new string[] { "spawn once", "begin", "stop" };
		}
		
		private void Start()
		{
			// Adds the enemy-side monster total to the recorder once, when the scene starts.
			Engine.Engine.Instance.CombatRecorder.RemainMonsterCount += GetTotalMonsterCount();
		}

		private void LoadSpawnGroup()
		{
			Level creatureLevel = Level.Invalid;
			// Without a map entry the level stays Level.Invalid, unless the revision table later
			// overrides it per group.
			MapTable.MapInfo mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);
			if (null != mapInfo)
			{
				creatureLevel = mapInfo.CreatureLevel;
			}

			// 이 객체 하위 객체들을 순회.
			for (int index = 0; index < transform.childCount; index++)
			{
				Transform group = transform.GetChild(index);
				MonsterSpawnGroup groupScript = group.GetComponent<MonsterSpawnGroup>();

				if (null != groupScript)
				{
					groupScript.Init(SpawnPositions.Length, creatureLevel);
					m_groups.Add(groupScript);
				}
			}

			if (m_groups.Count == 0)
				throw new Exception("Spawn Group is not set!");

			// 오름차순으로 그룹을 정렬
			m_groups.Sort((MonsterSpawnGroup left, MonsterSpawnGroup right) =>
				{
					// Ordinal comparison sets both the wave order and SpawnId; for example
					// "Group10" sorts before "Group2".
					return String.Compare(left.Name, right.Name, StringComparison.Ordinal);
				});
			
			for (int i = 0; i < m_groups.Count; i++)
			{
				m_groups[i].SpawnId = i;
			}
		}

		private void Update()
		{
			if (!m_begin)
			{
				// 시작하기 전
				return;
			}

			// The current group is processed every frame, even when spawning is event-driven or
			// this instance is not the host.
			CurrentMonsterGroup.Process();

			if ( m_activateForCheat || !SpawnByEvent )
			{
				ProcessSpawnMonsters();
			}
		}

		/// <summary>
		/// 몬스터 Spawn 타이밍 확인
		/// </summary>
		private void ProcessSpawnMonsters()
		{
			// Only the host spawns on this timer.
			if (!Engine.Engine.Instance.IsHost)
				return;

			if (!m_begin)
				return;

			/*
			 * 그룹이 마지막 그룹 이면서. && 현재 Group 이 완료 되었냐? 
			 * 이런 조합이면 아래 코드는 실행 할필요가 없으니 리턴을 시킨다.
			 */
			if (CurrentMonsterGroup.IsDone() && IsLastGroup)
				return;

			// Cheat mode ignores the group delay and the creature cap and spawns on every frame.
			if (m_activateForCheat)
			{
				SpawnCreature();
			}
			else
			{
				/*
				 * Delay 체크 
				 */
				if (CurrentMonsterGroup.GetDelay() > 0)
				{
					CurrentMonsterGroup.DecreaseDelay();
					return;
				}

				/*
				 * 맥스 몬스터 이면 리턴.
				 */
				if (CurrentMonsterGroup.IsMaxMonsterInScene())
					return;

				/*
				 * 몬스터 스폰
				 */
				m_spawnTime += Engine.Engine.Instance.DeltaTime;

				// With SpawnInterval 2 and 0.5 second frames, a spawn is attempted every fourth
				// frame.
				if (m_spawnTime >= SpawnInterval)
					SpawnCreature();
			}
		}

		private void SpawnCreature()
		{
			// A finished group spends this call advancing to the next group instead of spawning.
			// The last group stays current, so this call never moves past the end.
			if (CurrentMonsterGroup.IsDone())
			{
				if (m_moveToNextGroupAutomatically && !IsLastGroup)
				{
					m_currentMonsterGroupIndex++;
					ActivateCurrentMonsterGroup();
				}
				return;
			}
			
			// A repeating group that has spawned its counts is never done; this waits for its
			// refill instead.
			if (CurrentMonsterGroup.IsSpawnDone())
			{
				return;
			}
			
			CreatureScript spawned = CurrentMonsterGroup.SpawnCreature(SpawnPositions);
			// In cheat mode each creature is killed as soon as it spawns, between forced state
			// changes.
			if (m_activateForCheat && null != spawned)
			{
				spawned.ForceNextState(false);
				spawned.Die(DefeatType.None, null, true, true, true);
				spawned.ForceNextState(false);
			}

			m_spawnTime = 0;
		}

		/// <summary>
		/// The Activated flag makes activation one-time per group; the revision level is set before
		/// the group starts spawning.
		/// </summary>
		private void ActivateCurrentMonsterGroup()
		{
			MonsterSpawnGroup group = CurrentMonsterGroup;
			if (group.Activated)
				return;

			group.Activated = true;
			
        	if (null != m_revisionTable)
			{
				m_revisionTable.Adjust(Engine.Engine.Instance.Player, m_currentMonsterGroupIndex);
				group.SetCreatureLevel(m_revisionTable.GetCreatureLevel(m_currentMonsterGroupIndex));
			}
			
			group.Activate();
		}

		/// <summary>
		/// 몬스터 스폰을 대기시킨다.
		/// </summary>
		public void Stop()
		{
			m_begin = false;
		}

		private void BeginByEventTrigger()
		{
			m_begin = true;
			ActivateCurrentMonsterGroup();
		}

		/// <summary>
		/// 몬스터 스폰을 시작한다.
		/// </summary>
		public void Begin()
		{
			if (BeginByEvent)
				return;

			m_begin = true;

			ActivateCurrentMonsterGroup();
		}

		/// <summary>
		/// With autoNext false, SpawnCreature stops at the given group instead of advancing.
		/// </summary>
		public void Begin(int groupIndex, bool autoNext)
		{
			if (BeginByEvent)
				return;

			m_currentMonsterGroupIndex = groupIndex;

			ActivateCurrentMonsterGroup();

			m_moveToNextGroupAutomatically = autoNext;

			m_begin = true;
		}

		/// <summary>
		/// Activates the chosen group without setting m_begin, so no processing or spawning starts
		/// yet.
		/// </summary>
		public void Activate( int groupIndex )
		{
			m_currentMonsterGroupIndex = groupIndex;
			
			ActivateCurrentMonsterGroup();
		}

		/// <summary>
		/// 현재 보고 있는 그룹 하나만 죽었는지 알린다.
		/// </summary>
		public bool IsCurrentMonsterGroupAllDead()
		{
			if (CurrentMonsterGroup == null)
				return false;

			return CurrentMonsterGroup.IsAllDead();
		}

		/// <summary>
		/// 모든 그룹의 처치 대상 Monster의 수를 알아낸다.
		/// </summary>
		/// <returns>몬스터의 수</returns>
		public int GetTotalMonsterCount()
		{
			int totalCount = 0;

			foreach (MonsterSpawnGroup group in m_groups)
			{
				/*
				 * 자기 팀 소환 몬스터는 처치 대상 몬스터 카운터에 포함시키지 않는다.
				 */
				if (group.MyTeam)
				{
					continue;
				}

				totalCount += group.GetTotalCount();
			}

			return totalCount;
		}

		public void AdjustRevisionTableForOthers(CreatureScript creatureScript, int groupIndex)
		{
			// No adjustment happens in cheat mode or without a revision table.
			if(m_activateForCheat)
			{
				return;
			}

			if( m_revisionTable == null )
			{
				return;
			}

			m_revisionTable.Adjust(creatureScript, groupIndex);
		}

		public void ActivateAllForCheat()
		{
			m_begin = true;
			ActivateCurrentMonsterGroup();

			m_moveToNextGroupAutomatically = true;
			m_activateForCheat = true;
		}

		public void FindMonsters(ref IList<CreatureScript> creatures, Predicate<CreatureScript> predicate, int maxCount = int.MaxValue)
		{
			// Each group checks maxCount against the list's current size, so the cap holds across
			// all groups.
			for (int i = 0; i < m_groups.Count; ++i)
				m_groups[i].FindMonsters(ref creatures, predicate, maxCount);
		}
	}
}
