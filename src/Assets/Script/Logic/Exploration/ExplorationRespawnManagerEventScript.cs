/*
 * Configures a respawn manager for an exploration event using inspector-set counts and flags plus
 * the event table row. The manager is taken from the first entry of m_actives, and that whole
 * array is handed to it along with the creature level. The manager is only configured here; no
 * kill or spawn action is called.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationRespawnManagerEventScript : ExplorationEventScript
	{
		public ExplorationSubScript[] m_actives = null;
		public int m_respawnCount = 1;
		public int m_concurrentMonsterCount = 10;
		public bool m_grandMission = false;
		public float m_completeInterval = 0f;
		public bool m_warningState = false;

		/// <summary>
		/// This is read again on each use, so each setter in ActionEvent looks up
		/// m_actives[0].Manager anew.
		/// </summary>
		public ExplorationRespawnManagerScript RespawnManager
		{
			get
			{
				// An unset or empty array, or a null first entry, yields no manager.
				if(Util.IsNullOrEmpty(m_actives)) return null;
				if(m_actives[0] == null) return null;

				var manager = m_actives[0].Manager;
				return manager;
			}
		}

		void Awake()
		{
			if(RespawnManager == null) return;
			
			for(int i = 0 ; i < m_actives.Length ; ++ i)
			{
				if(m_actives[i] == null) continue;
				if(m_actives[i].Manager == RespawnManager) continue;
				return;
			}
		}

		override public void ActionEvent(ExploreEventActionTable exploreEventActionTable)
		{
			if(RespawnManager == null) return;

			// The event ID and score rate come from the table row, while the warning,
			// grand-mission and respawn values come from the fields above, whose defaults are one
			// respawn and ten concurrent monsters.
			RespawnManager.SetEventID(exploreEventActionTable.EventID);
			RespawnManager.SetMonsterScoreRate(exploreEventActionTable.Rate);
			RespawnManager.SetSendStageClearPacket(false, null);
			RespawnManager.SetWarningState(m_warningState);
			RespawnManager.SetGrandMission(m_grandMission);
			RespawnManager.SetRespawnInfo(m_completeInterval, m_respawnCount, m_concurrentMonsterCount);
			RespawnManager.SetExplorationSubs(m_actives, exploreEventActionTable.CreatureLevel);
		}
	}
}
