/*
 * Tracks clear progress for one substage from the monster list its SubStageScript kept. Update
 * latches IsCleared once the number of living enemies drops to the substage's threshold, then
 * fires the substage's clear sockets once.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;

namespace Assets.Script.Logic.Stage
{
	public class SubStage
	{
		private readonly SubStageScript m_subStageScript;
		
		private List<CreatureScript> m_creatureHandles = new List<CreatureScript>();

		public SubStage(SubStageScript subStageScript)
		{
			m_subStageScript = subStageScript;
			LoadCreatureHandles();
		}

		/// <summary>
		/// Setting true turns the substage on. Setting false leaves the object active and only
		/// drops its barriers.
		/// </summary>
		public bool Activate
		{
			get { return m_subStageScript.Activate; }
			set
			{
                // 강제나 튜토리얼 종료시 활성화
                if (value)
                    m_subStageScript.Activate = true;

				m_subStageScript.ActivateBarriers(value);
			}
		}

		/// <summary>
		/// Copies the monsters once at construction, and a null entry throws.
		/// </summary>
		private void LoadCreatureHandles()
		{
			m_creatureHandles = new List<CreatureScript>();
			for (int i = 0; i < m_subStageScript.MonsterCount; ++i)
			{
				var monster = m_subStageScript.GetMonster(i);
				if (monster == null) throw new Exception("monster is null");
				m_creatureHandles.Add(monster);
			}
		}

		public bool IsCleared { get; private set; }

		public int ClearMonsterCount
		{
			get
			{
				return m_subStageScript.ClearMonsterCount;
			}
		}
		
		public void Update()
		{
			if(IsCleared) return;
			
			// With a threshold of 0 and three monsters alive, nothing happens; once all three die,
			// 0 <= 0 and the clear fires.
			if(LeftMonsterCount <= m_subStageScript.ClearMonsterCount)
			{
				IsCleared = true;
				m_subStageScript.Cleard();
			}
		}

		public void KillAllMonster()
		{
			foreach(var monster in m_creatureHandles)
			{
				if( Util.IsNull(monster) ) continue;
				
				if( monster.Activate == false ) continue;
				if( monster.IsDead ) continue;
				
				monster.Die(DefeatType.None, null, true, true, true);
			}
		}

		/// <summary>
		/// Counts living enemies, skipping destroyed handles, own-team creatures and ones that were
		/// in the groggy ridable state.
		/// </summary>
		public int LeftMonsterCount
		{
			get
			{
				var count = 0;
				foreach(var monster in m_creatureHandles)
				{
					if( Util.IsNull(monster) ) continue;
					if( monster.IsMyTeam ) continue;
					if( monster.WasGroggyRidableState ) continue;
					
					if(monster.IsDead == false)
					{
						++count;
					}
				}
				return count;
			}
		}

		public void FindMonsters(ref IList<CreatureScript> creatures, Predicate<CreatureScript> predicate, int maxCount)
		{
			// The cap counts entries already in the list, so maxCount limits the total across
			// calls for several stages.
			var creatureCount = creatures.Count;
			for(int i = m_creatureHandles.Count - 1; i >= 0; --i)
			{
				if(m_creatureHandles[i] != null &&
				   predicate(m_creatureHandles[i])
				  )
				{
					creatures.Add(m_creatureHandles[i]);
					++creatureCount;
					
					if(maxCount <= creatureCount)
						break;
				}
			}
		}
	}
}
