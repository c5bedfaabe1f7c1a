/*
 * Ends a zone's respawn cycle for a stage-clear event. The manager used is the one that owns the
 * first check sub, and firing the event passes it the event ID and score rate. It then arms the
 * clear packet with the check subs' monsters, turns warning and grand mission off and stops all
 * respawning.
 */
namespace Assets.Script.Logic.Exploration
{
    using UnityEngine;
    using Assets.Script.Engine;

    public class ExplorationRespawnManagerStageClearEventScript : ExplorationEventScript
    {
        public ExplorationSubScript[] m_checks;

        /// <summary>
        /// Null when there are no checks or the first one is null; the other checks' managers are
        /// not consulted.
        /// </summary>
        public ExplorationRespawnManagerScript RespawnManager
        {
            get
            {
                if (Util.IsNullOrEmpty(m_checks))
                {
                    return null;
                }
                if (m_checks[0] == null)
                {
                    return null;
                }
                var respawnManager = m_checks[0].Manager;
                return respawnManager;
            }
        }

        private void Awake()
        {
            if (this.RespawnManager == null)
            {
                return;
            }

            for (var i = 0; i < m_checks.Length; i++)
            {
                if (m_checks[i] == null)
                {
                    continue;
                }
                if (m_checks[i].Manager == this.RespawnManager)
                {
                    continue;
                }
                return;
            }
        }

        public override void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            if (this.RespawnManager == null)
            {
                return;
            }
            this.RespawnManager.SetEventID(exploreEventActionTable.EventID);
            this.RespawnManager.SetMonsterScoreRate(exploreEventActionTable.Rate);
            this.RespawnManager.SetSendStageClearPacket(true, m_checks);
            this.RespawnManager.SetWarningState(false);
            this.RespawnManager.SetGrandMission(false);
            // An infinite interval and a zero count and cap mean nothing is refilled or spawned.
            this.RespawnManager.SetRespawnInfo(float.MaxValue, 0, 0);
            // Leaves no active subs, so host Update then runs only the clear check.
            this.RespawnManager.SetExplorationSubs(null, default(ServerLibrary.Packets.Level));
        }
    }
}
