/*
 * A beam deal that follows its attacker. The constructor moves it to an offset, parents it to the
 * attacker, takes its reach from the capsule height, attaches a following effect and aims it at
 * the nav mesh. Each hit is paced by MultiHitManager and recorded per target in a HitInfo. The
 * current streak count times the accumulate value, capped at the maximum, is written to the
 * script's AccumulatePowerValue. Every m_mezeHitCount hits, a groggy, groggy-down or stun is
 * applied unless the target resists. FixedUpdate ends the beam when the maintain-time manager
 * returns false.
 */
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    /// <summary>
    /// Per-target hit record. m_hitCount is the length of the current streak, m_hitTime the last
    /// hit, m_firstHitTime the start of the streak, and m_mezeHitCount the hits counted toward the
    /// next meze.
    /// </summary>
    internal class HitInfo
    {
        public int m_hitCount;
        public float m_hitTime;
        public float m_firstHitTime;
        public int m_mezeHitCount;

        public HitInfo(int hitCount, float hitTime, float firstHitTime, int mezeHitCount)
        {
            m_hitCount = hitCount;
            m_hitTime = hitTime;
            m_firstHitTime = firstHitTime;
            m_mezeHitCount = mezeHitCount;
        }
    }

    public class BeamDeal : IDeal
    {
        /// <summary>
        /// Duration passed to StunStart when the meze type is Stun.
        /// </summary>
        private const float STUN_TIME = 2f;

        private readonly DealDefineScript m_script;

        private readonly GameObject m_bulletEffect;

        private readonly MultiHitManager m_multiHitManager;
        private readonly MaintainTimeManager m_maintainTimeManager;

        private IEffectHandle m_effectHandle;

        private float m_maintainTime;
        private float m_elapsedTime;

        private readonly float m_accumulatePowerValue;
        private readonly float m_maxPowerValue;

        private readonly float m_minAccDamageApplyTime;
        private readonly int m_mezeHitCount;
        private readonly BeamMezeType m_mezeType;

        /// <summary>
        /// Stays 1 when the deal has no CapsuleCollider. Otherwise it is the capsule height, used
        /// as the probe distance in UpdateTargetTransform.
        /// </summary>
        private readonly float m_beamDistance = 1;

        /// <summary>
        /// Keyed by target NetID. An entry is created on the first hit and dropped in ExitToTarget.
        /// </summary>
        private readonly Dictionary<NetID, HitInfo> m_hitInfos = new Dictionary<NetID, HitInfo>();

        public BeamDeal(DealDefineScript script, GameObject bulletEffect, 
            Vector3 offset, float hitInterval, float maintainTime, 
            float accumulatePowerValue, float maxPowerValue, float minAccDamageApplyTime,
            BeamMezeType mezeType, int mezeHitCount)
        {
            m_script = script;
            m_maintainTime = maintainTime;
            m_accumulatePowerValue = accumulatePowerValue;
            m_maxPowerValue = maxPowerValue;

            // Clears the script's accumulated power so a new beam starts from zero until its first
            // hit.
            m_script.AccumulatePowerValue = 0;

            m_minAccDamageApplyTime = minAccDamageApplyTime;

            // The offset is in the deal's own local space. It is converted to world space before
            // the deal is reparented.
            m_script.transform.position = m_script.transform.TransformPoint(offset);

            // Parenting makes the beam move and turn with the attacker.
            m_script.transform.parent = m_script.Attacker.transform;

            m_mezeHitCount = mezeHitCount;
            m_mezeType = mezeType;

            m_multiHitManager = new MultiHitManager(true, hitInterval);
            m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_script.Attacker.AnimationID, false);

            CreateEffect(bulletEffect);

            CapsuleCollider beamCollider = m_script.gameObject.GetComponent<CapsuleCollider>();
            if (beamCollider != null)
            {
                m_beamDistance = beamCollider.height;
            }

            UpdateTargetTransform();
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;

            var effectInfo = new EffectAttachInfo(effect);
            effectInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            // Not detached and parented to the beam, so the effect follows it. The handle is kept
            // so OnDestroy can remove the effect.
            effectInfo.Dettach = false;

            effectInfo.ParentTransform = m_script.transform;

            m_effectHandle = m_script.Attacker.AttachEffect(effectInfo);
        }

        public void FixedUpdate()
        {
            // The manager is given the attacker's current animation ID each step. A false result
            // ends the beam immediately.
            if (!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID))
            {
                m_script.DestroyGameObject();
            }
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// An avoided hit is still registered, so the target waits out the hit interval just as
        /// after a landed hit.
        /// </summary>
        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            m_multiHitManager.OnHit(target);

            dealResultOnHit = null;

            float currentTime = Time.timeSinceLevelLoad;
            NetID targetID = target.NetID;

            ArrangeHitInfo(targetID, currentTime);

            // Example: accumulate 0.5 and max 2. The third hit of a streak gives 1.5, and the
            // fifth gives 2.5, capped to 2. The value is shared, so it reflects whichever target
            // was hit last.
            float value = m_hitInfos[targetID].m_hitCount * m_accumulatePowerValue;
            if (value >= m_maxPowerValue)
            {
                value = m_maxPowerValue;
            }
            m_script.AccumulatePowerValue = value;

            ApplyMeze(target, targetID);
        }

        /// <summary>
        /// If more than m_minAccDamageApplyTime has passed since the target's last hit, the streak
        /// restarts at 1. Otherwise it grows. Example: minimum 0.5 and hits at 1.0, 1.3 and 2.0
        /// give counts 1, 2, then 1 again. The meze counter grows either way.
        /// </summary>
        private void ArrangeHitInfo(NetID targetID, float currentTime)
        {
            if (m_hitInfos.ContainsKey(targetID))
            {
                var timeGap = currentTime - m_hitInfos[targetID].m_hitTime;
                if (timeGap > m_minAccDamageApplyTime)
                {
                    m_hitInfos[targetID].m_firstHitTime = currentTime;
                    m_hitInfos[targetID].m_hitTime = currentTime;
                    m_hitInfos[targetID].m_hitCount = 1;
                }
                else
                {
                    m_hitInfos[targetID].m_hitCount++;
                    m_hitInfos[targetID].m_hitTime = currentTime;
                }

                m_hitInfos[targetID].m_mezeHitCount++;
            }
            else
            {
                AddHitInfo(targetID, currentTime);
            }
        }

        private void ApplyMeze(CreatureScript target, NetID targetID)
        {
            
            // Resisted targets return before the count check, so their meze counter is never reset
            // here and keeps growing.
            if (CheckGroggyResist(target))
                return;

            // Example: m_mezeHitCount 3. A new record starts at 1, so the third hit reaches 3, the
            // counter returns to 0, and the next meze comes three hits later.
            if (m_hitInfos[targetID].m_mezeHitCount >= m_mezeHitCount)
            {
                m_hitInfos[target.NetID].m_mezeHitCount = 0;

                // The counter is reset before this check. A target not under local control
                // therefore begins a new cycle but gets no meze from this side.
                if (!target.IsUnderMyControl)
                {
                    return;
                }

                switch (m_mezeType)
                {
                    case BeamMezeType.Groggy:
                        {
                            bool isCritical;
                            // A fixed argument set that differs from the GroggyDown case only in
                            // the groggy type.
                            target.OnDamaged(m_script.Attacker,
                                                1,
                                                100f,
                                                AttackTable.AttackPriority.Rare,
                                                DefeatType.None,
                                                GroggyType.Groggy,
                                                100,
                                                false,
                                                false,
                                                false,
                                                out isCritical);
                        }
                        break;
                    case BeamMezeType.GroggyDown:
                        {
                            bool isCritical;
                            target.OnDamaged(m_script.Attacker,
                                                1,
                                                100f,
                                                AttackTable.AttackPriority.Rare,
                                                DefeatType.None,
                                                GroggyType.GroggyDown,
                                                100,
                                                false,
                                                false,
                                                false,
                                                out isCritical);
                        }
                        break;
                    case BeamMezeType.Stun:
                        // Stun uses the deal's range classification and the fixed STUN_TIME.
                        target.StunStart(IsLongRange, false, STUN_TIME);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when the meze must be skipped: the target is invincible, is a chapter or
        /// raid boss, or has a GroggyInfo that excludes the chosen groggy type. Stun is blocked
        /// only by invincibility or boss type.
        /// </summary>
        private bool CheckGroggyResist(CreatureScript target)
        {
            if (target.IsInvincible)
                return true;

            if (CheckCreatureType(target))
                return true;
            
            if (m_mezeType == BeamMezeType.Groggy)
            {
                if (target.GroggyInfo == GroggyInfo.NeverOccur)
                    return true;

                if (target.GroggyInfo == GroggyInfo.GroggyDownOnly)
                    return true;
            }

            if (m_mezeType == BeamMezeType.GroggyDown)
            {
                if (target.GroggyInfo == GroggyInfo.NeverOccur)
                    return true;

                if (target.GroggyInfo == GroggyInfo.GroggyOnly)
                    return true;
            }

            return false;
        }

        private static bool CheckCreatureType(CreatureScript target)
        {
            if (target.CreatureType == CreatureType.ChapterBossMonster)
                return true;

            if (target.CreatureType == CreatureType.RaidBossMonster)
                return true;

            return false;
        }

        private void AddHitInfo(NetID targetID, float currentTime)
        {
            var hitInfo = new HitInfo(1, currentTime, currentTime, 1);
            m_hitInfos.Add(targetID, hitInfo);
        }

        /// <summary>
        /// True, so a target that stays inside the beam keeps taking hits, paced by
        /// MultiHitManager.
        /// </summary>
        public bool CanHitOnTriggerStay
        {
            get { return true; }
        }

        /// <summary>
        /// Dropping the record means a target that re-enters starts its streak and meze count again
        /// at 1.
        /// </summary>
        public void ExitToTarget(CreatureScript target)
        {
            if (m_hitInfos.ContainsKey(target.NetID))
            {
                m_hitInfos.Remove(target.NetID);
            }
        }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
        }

        /// <summary>
        /// Long counts as long range, Short does not, and any other range type also counts as long.
        /// </summary>
        public bool IsLongRange
        {
            get
            {
                if (m_script.m_rangeType == RangeType.Long)
                    return true;

                if (m_script.m_rangeType == RangeType.Short)
                    return false;

                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        public void Update()
        {
            UpdateTargetTransform();
        }

        public void OnDestroy()
        {
            if (m_effectHandle != null)
            {
                m_effectHandle.Destroy(false);
                m_effectHandle = null;
            }
        }

        public void ModifyDealSize()
        {

        }

        /// <summary>
        /// Projects a point dist ahead along the attacker's forward axis and finds the nearest nav
        /// mesh point within 5 units. The beam is pitched by the angle of the vertical gap over
        /// dist. Example: dist 10 with the ground 2 below gives atan2(-2, 10) ≈ -11.3°, negated to
        /// +11.3° about x, which tips the beam downward.
        /// </summary>
        private void UpdateTargetTransform()
        {
            float dist = m_beamDistance;

            var attackerTrns = m_script.Attacker.transform;
            
            Vector3 probe = attackerTrns.forward * dist;
            Vector3 collisionPoint = attackerTrns.position + probe;

            NavMeshHit navMeshHit;
            // If no nav mesh point is found, the beam keeps its previous pitch.
            if (NavMesh.SamplePosition(collisionPoint, out navMeshHit, 5f, 105))
            {
                // 수직 방향으로 각도 구하기
                Vector3 diff = navMeshHit.position - collisionPoint;
                float angle = -(Mathf.Atan2(diff.y, dist) * Mathf.Rad2Deg);

                m_script.transform.localEulerAngles = new Vector3(angle, 0.0f, 0.0f);
            }
        }
    }
}
