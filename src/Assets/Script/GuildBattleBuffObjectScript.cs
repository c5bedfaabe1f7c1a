/*
 * Controls a guild battle buff zone. It keeps one pooled visual effect matching its phase (active,
 * deactive, or occupied by red or blue) and tracks by NetID which same-team characters are inside.
 * Entry comes from this object's own trigger, and exit comes from the outer trigger script.
 * OnRevive and CheckDead also drop a character. For a character under this client's control, each
 * entry or removal is sent to the server as a buff zone enter or leave packet. ApplyBuff applies
 * the configured buff list to a creature as one combined batch.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script
{
    // ==========================================================
    // 오브젝트
    // ==========================================================
    public class GuildBattleBuffObjectScript : MonoBehaviour
    {
        #region Prefab

        public GameObject m_activeEffect;
        public GameObject m_deactiveEffect;
        public GameObject m_occupyEffectBlue;
        public GameObject m_occupyEffectRed;

        /// <summary>
        /// Each entry supplies the buff type, level, probability, target, target mask and range
        /// passed to BuffApplyer.ApplyFrom.
        /// </summary>
        public AttackTable.BuffInfo[] m_buffs;
        #endregion



        private Phase m_phase;
        /// <summary>
        /// Only one effect exists at a time; SetPhase returns the previous one to the pool before
        /// spawning the next.
        /// </summary>
        private GameObject m_effectInstance;

        /// <summary>
        /// NetIDs of same-team characters counted as inside. As a set, it stores a character once
        /// however many enter events arrive.
        /// </summary>
        private HashSet<NetID> m_creatures;

        #region Unity Event
        private void Awake()
        {
            // The zone starts showing the deactive effect. SetPhase does not touch m_creatures, so
            // creating the set afterwards is fine.
            SetPhase(Phase.Deactive);
            m_creatures = new HashSet<NetID>();
        }
        #endregion

        #region Public Set Control
        private void SetPhase(Phase phase)
        {
            m_phase = phase;

            if (m_effectInstance != null)
            {
                GameObjectPool.Destroy(m_effectInstance, true, false);
                m_effectInstance = null;
            }

            switch (m_phase)
            {
                case Phase.Active:
                    // A null prefab for a phase leaves no effect shown rather than failing.
                    m_effectInstance = m_activeEffect != null ? GameObjectPool.Instantiate(m_activeEffect, transform.position, Quaternion.identity, true) : null;
                    break;
                case Phase.Deactive:
                    m_effectInstance = m_deactiveEffect != null ? GameObjectPool.Instantiate(m_deactiveEffect, transform.position, Quaternion.identity, true) : null;
                    break;
                case Phase.OccupyBlue:
                    m_effectInstance = m_occupyEffectBlue != null ? GameObjectPool.Instantiate(m_occupyEffectBlue, transform.position, Quaternion.identity, true) : null;
                    break;
                case Phase.OccupyRed:
                    m_effectInstance = m_occupyEffectRed != null ? GameObjectPool.Instantiate(m_occupyEffectRed, transform.position, Quaternion.identity, true) : null;
                    break;
            }
        }

        public void OnActivate()
        {
            SetPhase(Phase.Active);
        }

        /// <summary>
        /// The team is ignored; completion always returns the zone to Deactive.
        /// </summary>
        public void OnComplete(TeamType teamType)
        {
            SetPhase(Phase.Deactive);
        }

        public void ApplyBuff(CreatureScript creature)
        {
            // All buffs are applied between one CombinateStart and CombinateEnd pair. An empty
            // m_buffs still opens and closes the batch.
            BuffApplyer.CombinateStart();
            foreach (var info in m_buffs)
            {
                BuffApplyer.ApplyFrom(new BuffTypeID(info.m_buffTypeID), info.m_buffLevelPerTT, info.m_buffProbabilityPerTT, info.m_buffTarget, info.m_buffTargetMask, info.m_buffRange, creature, 0, false);
            }
            BuffApplyer.CombinateEnd();
        }

        /// <summary>
        /// Only Red and Blue are valid; any other team throws ArgumentOutOfRangeException.
        /// </summary>
        public void OnOccupy(TeamType teamType)
        {
            switch (teamType)
            {
                case TeamType.Red:
                    SetPhase(Phase.OccupyRed);
                    break;
                case TeamType.Blue:
                    SetPhase(Phase.OccupyBlue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("teamType");
            }
        }
        #endregion

        private void OnTriggerEnter(Collider other)
        {
            // CharacterController colliders are skipped. Other colliders are resolved to a player
            // character, and anything that isn't one is ignored.
            if (other is CharacterController) return;

            CreatureScript creature = Util.GetPcFromCollider(other, false);
            if (creature == null) return;

            OnEnterBuffZone(creature);
        }

        public void OnEnterBuffZone(CreatureScript pc)
        {
            // Characters from the other team are never tracked or reported.
            if (!pc.IsMyTeam) return;

            if (!m_creatures.Contains(pc.NetID))
            {
                m_creatures.Add(pc.NetID);
            }


            // The enter packet is sent for the locally controlled character on each call, whether
            // or not its NetID was already in the set.
            if (pc.IsUnderMyControl)
            {
                Debug.LogWarning("-> Enter Buffzone : " + pc.Name);
                Engine.Engine.Instance.SendCreaturePacket(new GuildBattleBuffZoneEnterPacket(pc.NetID));
            }
        }

        public void OnExitBuffZone(CreatureScript pc)
        {
            if (!pc.IsMyTeam) return;

            // An exit without a recorded entry sends nothing, so other-team characters and
            // duplicate exits produce no packet.
            if (!m_creatures.Contains(pc.NetID)) return;

            if (pc.IsUnderMyControl)
            {
                Debug.LogWarning("<- Exit Buffzone : " + pc.Name);
                Engine.Engine.Instance.SendCreaturePacket(new GuildBattleBuffZoneLeavePacket(pc.NetID));
            }

            m_creatures.Remove(pc.NetID);
        }



        /// <summary>
        /// Unlike OnExitBuffZone, this doesn't check the set first. A controlled same-team
        /// character gets a leave packet even if it was never recorded inside.
        /// </summary>
        public void OnRevive(CreatureScript pc, bool isImediate)
        {
            if (!pc.IsMyTeam) return;

            if (pc.IsUnderMyControl)
            {
                Debug.LogWarning("<- Exit Buffzone : " + pc.Name);
                Engine.Engine.Instance.SendCreaturePacket(new GuildBattleBuffZoneLeavePacket(pc.NetID));
            }

            m_creatures.Remove(pc.NetID);
        }

        /// <summary>
        /// Same steps as OnExitBuffZone: nothing happens unless the character is on this team and
        /// recorded inside.
        /// </summary>
        public void CheckDead(CreatureScript pc)
        {
            if (!pc.IsMyTeam)
            {
                return;
            }

            if (!m_creatures.Contains(pc.NetID)) 
            {
                return;
            }

            if (pc.IsUnderMyControl)
            {
                Debug.LogWarning("<- Exit Buffzone : " + pc.Name);
                Engine.Engine.Instance.SendCreaturePacket(new GuildBattleBuffZoneLeavePacket(pc.NetID));
            }

            m_creatures.Remove(pc.NetID);
        }

        /// <summary>
        /// Each value selects one effect prefab in SetPhase.
        /// </summary>
        private enum Phase
        {
            Active, Deactive, OccupyBlue, OccupyRed
        }
    }
}
