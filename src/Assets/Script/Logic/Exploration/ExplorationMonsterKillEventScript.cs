/*
 * Handles a monster-kill event by configuring the respawn manager set in the inspector from the
 * event table row, then starting its kill action; with no manager set, it does nothing.
 */
using UnityEngine;
using ServerLibrary.Packets;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationMonsterKillEventScript : ExplorationEventScript
	{
		public ExplorationRespawnManagerScript m_respawnManager = null;

		override public void ActionEvent(ExploreEventActionTable exploreEventActionTable)
		{
			if (m_respawnManager == null) return;

			m_respawnManager.SetEventID(exploreEventActionTable.EventID);
			m_respawnManager.SetMonsterScoreRate(exploreEventActionTable.Rate);
			m_respawnManager.SetSendStageClearPacket(false, null);
			m_respawnManager.SetWarningState(false);
			m_respawnManager.SetGrandMission(false);
			// The completion interval is float.MaxValue with zero respawn and concurrent counts,
			// and no sub scripts are passed.
			m_respawnManager.SetRespawnInfo(float.MaxValue, 0, 0);
			m_respawnManager.SetExplorationSubs(null, default(Level));
			m_respawnManager.ActionMonsterKill();
		}
	}
}
