/*
 * Holds the scene's respawn managers and two lookups that Init builds once: zone ID to manager,
 * and monster NetID to the manager whose hierarchy holds that monster. Incoming packets are routed
 * through these lookups. Host changes and zone leaves go to the manager for the packet's zone.
 * Spawns and zone enters go only to the single active manager, which is the first one in the array
 * with Activate set. Member leaves and monster destruction go to every manager. Init must run
 * before any other method, because the array stays null until then.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{

    public class ExplorationRespawnManagersScript
    {
        /// <summary>
        /// Stays null until Init runs, and the loops and lookups below assume Init has already run.
        /// </summary>
        private ExplorationRespawnManagerScript[] m_respawns = null;
        /// <summary>
        /// Both caches are filled only in Init and never change afterwards; the one below maps each
        /// monster's NetID to its owning manager.
        /// </summary>
        private readonly Dictionary<int, ExplorationRespawnManagerScript> m_respawnCache = new Dictionary<int, ExplorationRespawnManagerScript>();
        private readonly Dictionary<NetID, ExplorationRespawnManagerScript> m_monsterCache = new Dictionary<NetID, ExplorationRespawnManagerScript>();

        public void Init(ExplorationRespawnManagerScript[] respawns)
        {
            m_respawns = respawns;
            foreach (var respawn in m_respawns)
            {
                // Dictionary.Add throws on a repeated key, so Init fails if two managers share a
                // zone ID, if one monster is found under two managers, or if Init is called twice.
                m_respawnCache.Add(respawn.m_zoneID, respawn);
                // Passing true includes inactive children, so monsters that are disabled when Init
                // runs are still mapped.
                foreach (var monster in respawn.GetComponentsInChildren<ExplorationCreatureScript>(true))
                    m_monsterCache.Add(monster.NetID, respawn);
            }
        }

        public bool IsPlayingGrandMission()
        {
            var respawn = GetActiveRespawn();
            if (respawn == null)
                return false;

            return respawn.GrandMission;
        }

        /// <summary>
        /// Returns the first manager in array order whose Activate is true, or null if none is; any
        /// later active manager is never returned.
        /// </summary>
        public ExplorationRespawnManagerScript GetActiveRespawn()
        {
            ExplorationRespawnManagerScript activeRespawn = null;

            for (var i = 0; i < m_respawns.Length; ++i)
            {
                var respawn = m_respawns[i];
                if (respawn.Activate == false)
                    continue;

                activeRespawn = respawn;
                break;
            }

            return activeRespawn;
        }

        public ExplorationRespawnManagerScript FindRespawn(int zoneID)
        {
            return Util.TryGetValue(m_respawnCache, zoneID);
        }

        /// <summary>
        /// A candidate is skipped only when it is strictly farther, so ties go to the later one:
        /// with two managers both 5 units away, the second is returned. The first candidate always
        /// beats float.MaxValue, so null is returned only for an empty array.
        /// </summary>
        public ExplorationRespawnManagerScript FindNearRespawn(CreatureScript creature)
        {
            ExplorationRespawnManagerScript nearRespawnManager = null;
            var distance = float.MaxValue;

            for (var i = 0; i < m_respawns.Length; ++i) {
                var respawn = m_respawns[i];
                var checkDistance = Vector3.Distance(creature.Position, respawn.WalkTarget.position);

                if (distance < checkDistance)
                    continue;

                nearRespawnManager = respawn;
                distance = checkDistance;
            }

            return nearRespawnManager;
        }

        public Transform GetWalkPosition(int zoneID)
        {
            var respawn = FindRespawn(zoneID);
            if (respawn == null)
                return null;

            return respawn.WalkTarget;
        }

        public Transform GetWarpPosition(int zoneID, int spawnIndex)
        {
            var respawn = FindRespawn(zoneID);
            if (respawn == null)
                return null;

            // Indexes WarpTargets by the local player's SpawnIndex, which must lie within that
            // array.
            return respawn.WarpTargets[Engine.Engine.Instance.Player.SpawnIndex];
        }

        public void OnExplorationChangeHost(ExplorationChangeHostPacket packet)
        {
            var respawnManager = FindRespawn(packet.ZoneID);
            if (respawnManager == null)
                return;

            respawnManager.OnExplorationChangeHost(packet);
        }

        public void OnCreatureSpawn(SpawnPacket packet)
        {
            // The reservation is cleared before any lookup, so it is dropped even when the spawn
            // itself is then ignored.
            Engine.Engine.Instance.CreatureRepository.RemoveSpawnReserved(packet.NetID);

            var respawn = FindRespawnFromMonsterNetID(packet.NetID);
            if (respawn == null)
                return;

            var activeRespawn = GetActiveRespawn();
            if (activeRespawn == null)
                return;

            // Only the active zone's manager receives the spawn; monsters that belong to other
            // zones are ignored.
            if (respawn.m_zoneID != activeRespawn.m_zoneID)
                return;

            respawn.OnMonsterSpawn(packet);
        }

        /// <summary>
        /// Unlike spawn and enter handling, member leaves and monster destruction go to every
        /// manager, active or not.
        /// </summary>
        public void OnMemberLeave(CreatureScript creature)
        {
            for (var i = 0; i < m_respawns.Length; i++)
            {
                var respawn = m_respawns[i];
                respawn.OnMemberLeave(creature);
            }
        }

        public ExplorationRespawnManagerScript FindRespawnFromMonsterNetID(NetID netID)
        {
            return Util.TryGetValue(m_monsterCache, netID);
        }

        public void OnZoneEnterConfirm(ZoneEnterConfirmPacket packet)
        {
            // Each rejection logs a warning tagged =1, =2 or =3 according to which guard failed,
            // then drops the packet.
            if (packet.Result != ZoneEnterConfirmPacket.ResultType.SUCCESS)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=1.ZoneEnterConfirmPacket:{0}-{1}", packet.ZoneID, packet.MessageIndex);
                return;
            }

            var activeRespawn = GetActiveRespawn();
            if (activeRespawn == null)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=2.ZoneEnterConfirmPacket:{0}-activeRespawn == null", packet.ZoneID);
                return;
            }

            if (activeRespawn.m_zoneID != packet.ZoneID)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=3.ZoneEnterConfirmPacket:{0}-activeRespawn.m_zoneID{1} != packet.ZoneID{0}",
                    packet.ZoneID, activeRespawn.m_zoneID);
                return;
            }

            FileLogger.LogFormat(FileLogger.LogType.ExplorationLog, "-ZoneEnterConfirmPacket:{0}", packet.ZoneID);
            activeRespawn.OnZoneEnterConfirm(packet);
        }

        public void OnZoneLeaveConfirm(ZoneLeaveConfirmPacket packet)
        {
            if (packet.Success == false)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=1.ZoneLeaveConfirmPacket:{0}", packet.ZoneID);
                return;
            }

            var respawn = FindRespawn(packet.ZoneID);
            if (respawn == null)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=2.ZoneLeaveConfirmPacket:{0}", packet.ZoneID);
                return;
            }

            var activeRespawn = GetActiveRespawn();
            // A leave is applied only to a zone that is no longer active, and a confirm for the
            // zone that is still active is logged and dropped. Having no active manager at all
            // does not block the leave.
            if (activeRespawn != null && activeRespawn.m_zoneID == respawn.m_zoneID)
            {
                FileLogger.LogWarningFormat(FileLogger.LogType.ExplorationLog, "=3.ZoneLeaveConfirmPacket:{0}", packet.ZoneID);
                return;
            }

            FileLogger.LogFormat(FileLogger.LogType.ExplorationLog, "-ZoneLeaveConfirmPacket:{0}", packet.ZoneID);
            respawn.OnZoneLeaveConfirm(packet);
        }

        public void DestroyMonsters()
        {
            for (var i = 0; i < m_respawns.Length; i++)
            {
                var respawn = m_respawns[i];
                respawn.DestroyMonsters();
            }
        }
    }
}
