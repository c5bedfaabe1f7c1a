/*
 * Spreads an electric shock from the attacker through up to three depths of enemies, one depth per
 * transmission delay, then deals damage at regular intervals to every enemy currently shocked by
 * the attacker. Only the client that controls the attacker builds the target chain. Each depth
 * records which enemy shocked which, shocks its targets locally or by packet, and later ends those
 * shocks again. All clients run the maintain timer and the periodic hit sweep. The deal ends when
 * the maintain time manager reports the end, and OnDestroy then releases every recorded shock.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class ChainLightningDeal : IDeal
    {
        public enum ChainLightningStep
        {
            FirstStep = 1,
            SecondStep = 2,
            ThridStep = 3,
        }

        /// <summary>
        /// Depth 0 reaches this far beyond the attacker's attack range; later depths search within
        /// SecondDepthRange.
        /// </summary>
        public const float FirstDepthAdditionalRange = 0.5f;
        public const float SecondDepthRange = 8.0f;

        #region ChainLighting Depth Info
        /// <summary>
        /// Holds one depth of the chain, keyed by the NetID of the shocked target, with the
        /// creature that passed the shock on (the parent) and the target itself.
        /// </summary>
        class ChainLightningDepthInfo
        {
            private Dictionary<NetID, Tuple<CreatureScript, CreatureScript>> m_infos;

            public ChainLightningDepthInfo()
            {
                m_infos = new Dictionary<NetID, Tuple<CreatureScript, CreatureScript>>();
            }

            public IEnumerable<CreatureScript> Targets
            {
                get
                {
                    return m_infos.Select(target => target.Value.Value2);
                }
            }

            /// <summary>
            /// Takes targets from the given order (nearest first) up to leavesCount, skipping null
            /// entries without counting them. A target that avoids the hit still uses up a slot and
            /// shows or sends a miss, but is not recorded, so it neither receives the shock nor
            /// passes it on. Adding to the dictionary needs a NetID that is new to this depth,
            /// which MakeDepth ensures by filtering.
            /// </summary>
            public void AddTargets(CreatureScript attacker, CreatureScript parent, IEnumerable<ITarget> targets, int leavesCount, bool notAvoidedMiss)
            {
                var i = 0;
                foreach(var target in targets) {
                    if(Util.IsNull(target)) {
                        continue;
                    }

                    var curTarget = (CreatureScript)target;
                    if(!notAvoidedMiss && curTarget.CanAvoid(attacker)) {
                        if(curTarget.IsUnderMyControl) {
                            curTarget.ShowMiss(attacker);
                        }
                        else {
                            var attackMissPacket = new AttackMissPacket(target.NetID, attacker.NetID);
                            Engine.Instance.SendCreaturePacket(attackMissPacket);
                        }
                    }
                    else {
                        m_infos.Add(target.NetID, new Tuple<CreatureScript,CreatureScript>(parent, curTarget));
                    }

                    ++i;
                    if(i >= leavesCount) {
                        break;
                    }
                }
            }

            /// <summary>
            /// Shocks each recorded target. A creature this client controls is shocked directly,
            /// after noting the attacker once in its shock-attacker list. Any other creature gets a
            /// request packet carrying its parent, the attacker and the depth.
            /// </summary>
            public void DoChaingLightning(CreatureScript attacker, int depth)
            {
                foreach(var target in m_infos.Values) {
                    var parent = target.Value1;
                    var curTarget = target.Value2;

                    if(Util.IsNull(curTarget)) {
                        continue;
                    }

                    if(curTarget.IsUnderMyControl) {
                        if(!curTarget.ElectricShockAttacker.Contains(attacker.NetID)) {
                            curTarget.ElectricShockAttacker.Add(attacker.NetID);
                        }

                        curTarget.ElectricShock(parent, attacker, depth);
                    }
                    else {
                        var packet = new RequestElectricShockPacket(curTarget.NetID, parent.NetID, attacker.NetID, depth);
                        Engine.Instance.SendCreaturePacket(packet);
                    }
                }
            }

            /// <summary>
            /// Reverses DoChaingLightning: local targets drop the attacker and end the shock, while
            /// remote targets are sent an end request.
            /// </summary>
            public void Destory(CreatureScript attacker)
            {
                foreach(var target in m_infos.Values) {
                    var curTarget = target.Value2;
                    if(Util.IsNull(curTarget)) {
                        continue;
                    }

                    if(curTarget.IsUnderMyControl) {
                        curTarget.ElectricShockAttacker.Remove(attacker.NetID);
                        curTarget.ElectricShockEnd();
                    }
                    else {
                        var packet = new RequestElectricShockEndPacket(curTarget.NetID, attacker.NetID);
                        Engine.Instance.SendCreaturePacket(packet);
                    }
                }
            }

            public bool Contains(NetID netID)
            {
                return m_infos.ContainsKey(netID);
            }
        }
        #endregion


        /// <summary>
        /// Grows the chain one depth at a time and keeps every depth for cleanup.
        /// </summary>
        class ChainLightningTargetManager
        {
            private const int Depth = 3;

            private readonly ChainLightningStep m_step;
            private readonly CreatureScript m_attacker;
            private readonly float m_transmissionDelay;

            private readonly ChainLightningDepthInfo[] m_eachDepth;
            private float m_elapsedTransmissionTime;
            private int m_currentDepth;
            private bool m_notAvoidedMiss;

            public ChainLightningTargetManager(ChainLightningStep step, CreatureScript attacker, float transmissionDelay, bool notAvoidedMiss)
            {
                m_step = step;
                m_attacker = attacker;
                m_transmissionDelay = transmissionDelay;
                // Starting the timer at the full delay makes depth 0 fire on the first Process
                // call. For example, a delay of 0.3 fires depths at the first step, about 0.3 s
                // later and about 0.6 s later.
                m_elapsedTransmissionTime = transmissionDelay;
                m_eachDepth = new ChainLightningDepthInfo[Depth];
                m_notAvoidedMiss = notAvoidedMiss;
            }

            /// <summary>
            /// The number of new targets each parent may pass the shock to at the current depth.
            /// FirstStep allows up to 2, 2, 2 targets per depth, SecondStep up to 2, 4, 4, and
            /// ThridStep up to 2, 4, 8. Fewer nearby enemies or avoided hits lower these counts.
            /// </summary>
            int LeavesCount
            {
                get
                {
                    switch(m_step) {
                    case ChainLightningStep.FirstStep:
                        if(m_currentDepth == 0) {
                            return 2;
                        }
                        else {
                            return 1;
                        }

                    case ChainLightningStep.SecondStep:
                        if(m_currentDepth == 0 || m_currentDepth == 1) {
                            return 2;
                        }
                        else {
                            return 1;
                        }

                    case ChainLightningStep.ThridStep:
                        return 2;

                    default:
                        return 0;
                    }
                }
            }

            void MakeDepth()
            {
                if(m_currentDepth >= Depth) {
                    return;
                }

                // Depth 0 takes the nearest enemies in the attacker's frontal angle within attack
                // range plus FirstDepthAdditionalRange, with the attacker as parent.
                if(m_currentDepth == 0) {
                    var firstTargets = TargetFinder.GetEnemiesInAngle(m_attacker, 0, 100, m_attacker.AttackRange + FirstDepthAdditionalRange);
                    firstTargets.RemoveAll(target => m_attacker.IsHitIgnoreTarget(target));
                    firstTargets.Sort((a, b) => { return CommonMath.GetSqrtMagnitude(a, m_attacker).CompareTo(CommonMath.GetSqrtMagnitude(b, m_attacker)); });

                    m_eachDepth[0] = new ChainLightningDepthInfo();
                    m_eachDepth[0].AddTargets(m_attacker, m_attacker, firstTargets, LeavesCount, m_notAvoidedMiss);
                    m_eachDepth[0].DoChaingLightning(m_attacker, 0);
                }
                else {
                    m_eachDepth[m_currentDepth] = new ChainLightningDepthInfo();

                    // For each target of the previous depth, the candidates are the enemies found
                    // in SecondDepthRange that are not in the previous depth and not already taken
                    // for this depth. They are sorted nearest to that parent first, so each parent
                    // chains to its closest free enemies.
                    var allTargets = TargetFinder.GetEnemiesInRange(m_attacker, SecondDepthRange);
                    allTargets.RemoveAll(target => m_attacker.IsHitIgnoreTarget(target));

                    foreach(var prevDepthTarget in m_eachDepth[m_currentDepth - 1].Targets) {
                        var curDepthTargets = new List<ITarget>();
                        foreach(var target in allTargets) {
                            if(m_eachDepth[m_currentDepth - 1].Contains(target.NetID)) {
                                continue;
                            }

                            if(m_eachDepth[m_currentDepth].Contains(target.NetID)) {
                                continue;
                            }

                            curDepthTargets.Add(target);
                        }

                        curDepthTargets.Sort((a, b) => { return CommonMath.GetSqrtMagnitude(a, prevDepthTarget).CompareTo(CommonMath.GetSqrtMagnitude(b, prevDepthTarget)); });
                        m_eachDepth[m_currentDepth].AddTargets(m_attacker, prevDepthTarget, curDepthTargets, LeavesCount, m_notAvoidedMiss);
                    }

                    m_eachDepth[m_currentDepth].DoChaingLightning(m_attacker, m_currentDepth);
                }
            }

            public void Destory()
            {
                for(var i = 0; i < m_eachDepth.Length; ++i) {
                    if(m_eachDepth[i] == null) {
                        continue;
                    }

                    m_eachDepth[i].Destory(m_attacker);
                    m_eachDepth[i] = null;
                }
            }

            /// <summary>
            /// Does nothing after the last depth has been built; otherwise it builds the next depth
            /// once the delay has passed and restarts the timer.
            /// </summary>
            public void Process()
            {
                if(m_currentDepth >= Depth) {
                    return;
                }

                m_elapsedTransmissionTime += Engine.Instance.FixedDeltaTime;
                if(m_elapsedTransmissionTime >= m_transmissionDelay) {
                    MakeDepth();

                    ++m_currentDepth;
                    m_elapsedTransmissionTime = 0.0f;
                }
            }

            public IEnumerable<CreatureScript> Targets
            {
                get
                {
                    foreach(var eachDepth in m_eachDepth) {
                        foreach(var target in eachDepth.Targets) {
                            yield return target;
                        }
                    }
                }
            }
        }

        private readonly DealDefineScript m_script;
        private readonly float m_dealInterval;

        private ChainLightningTargetManager m_chainLightningTargetManager;
        private readonly MaintainTimeManager m_maintainTimeManager;
        private float m_elapsedDealTime;

        public ChainLightningDeal(DealDefineScript script, float maintainTime, float dealInterval, ChainLightningStep step, float chainTransmissionDelay, bool notAvoidedMiss)
        {
            m_script = script;

            // The interval is held at 0.1 s or more; for example, a configured 0.05 becomes 0.1.
            m_dealInterval = System.Math.Max(0.1f, dealInterval);

            m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_script.Attacker.AnimationID, false);

            // Only the client controlling the attacker builds the chain. Other clients keep a null
            // manager and skip both the chain and its cleanup.
            if(m_script.Attacker.IsUnderMyControl) {
                m_chainLightningTargetManager = new ChainLightningTargetManager(step, script.Attacker, chainTransmissionDelay, notAvoidedMiss);
            }
        }

        public void Update()
        {
        }

        public void OnDestroy()
        {
            if(m_chainLightningTargetManager != null) {
                m_chainLightningTargetManager.Destory();
                m_chainLightningTargetManager = null;
            }
        }

        public void FixedUpdate()
        {
            // When the maintain time manager reports the end, the deal stops here before any chain
            // step or hit runs.
            if(!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID)) {
                m_script.DestroyGameObject();
                return;
            }

            if(m_chainLightningTargetManager != null) {
                m_chainLightningTargetManager.Process();
            }

            // Damage does not come from collider contact. Every interval, all enemies that
            // TargetFinder reports as shocked by this attacker are hit at once, and the timer is
            // reset.
            m_elapsedDealTime += Engine.Instance.FixedDeltaTime;
            if(m_elapsedDealTime >= m_dealInterval) {
                var targets = TargetFinder.GetEnemiesInElectricShock(m_script.Attacker);
                foreach(var target in targets) {
                    m_script.ProcessHit(target);
                }

                m_elapsedDealTime = 0.0f;
            }
        }

        public void LateUpdate()
        {
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
        }

        /// <summary>
        /// An avoided hit restarts the interval, so the next sweep waits a full interval.
        /// </summary>
        public void OnAvoid(CreatureScript target)
        {
            m_elapsedDealTime = 0.0f;
        }

        public bool CanHitOnTriggerStay
        {
            get { return false; }
        }

        /// <summary>
        /// Always true, because hits here come only from the timed sweep in FixedUpdate.
        /// </summary>
        public bool CanHit(CreatureScript target)
        {
            return true;
        }


        /// <summary>
        /// Long returns true and Short returns false; any other range type counts as long range.
        /// </summary>
        public bool IsLongRange
        {
            get
            {
                if(m_script.m_rangeType == RangeType.Long) {
                    return true;
                }

                if(m_script.m_rangeType == RangeType.Short) {
                    return false;
                }

                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        public void ModifyDealSize()
        {
        }
    }
}
