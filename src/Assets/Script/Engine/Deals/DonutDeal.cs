/*
 * Holds a stationary deal for a set time, with an effect placed at its spawn position and
 * rotation, then destroys both. Timing runs in Update on frame time, and the fixed-step,
 * late-update, destroy and size hooks do nothing. With melee multi-hit on, hits and trigger stays
 * go through a MultiHitManager using the given interval. With it off, CanHit always says yes and
 * OnHit records nothing.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class DonutDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private int m_currentHitCount;
        private float m_maintainTime;
        private float m_elapsedTime;
        private IEffectHandle m_effectHandle;
        private readonly bool m_meleeMultiHit;
        private readonly MultiHitManager m_multiHitManager;

        public DonutDeal(DealDefineScript script, float maintainTime, GameObject effect, float innerCircleRadius, bool meleeMultiHit, float dealInterval)
        {
            m_script = script;
            m_maintainTime = maintainTime;
            m_meleeMultiHit = meleeMultiHit;
            m_multiHitManager = new MultiHitManager(meleeMultiHit, dealInterval);
            CreateEffect(effect);
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;


            Effect.EffectAttachInfo attachInfo = new Effect.EffectAttachInfo(effect);
            // Position and rotation are taken once here, so the effect stays where the deal
            // appeared.
            attachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            attachInfo.Dettach = true;
            attachInfo.Important = true;

            m_effectHandle = m_script.Attacker.AttachEffect(attachInfo);
        }

        public void Update()
        {
            // Uses frame time, not fixed time. The deal ends on the first frame where elapsed time
            // reaches the maintain time.
            m_elapsedTime += Engine.Instance.DeltaTime;

            if (m_elapsedTime >= m_maintainTime)
            {
                if (m_effectHandle != null)
                {
                    m_effectHandle.Destroy(false);
                    // Cleared so a later call finds no handle to destroy again.
                    m_effectHandle = null;
                }

                m_script.DestroyGameObject();
                return;
            }
        }

        public void LateUpdate()
        {
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;

            if (m_meleeMultiHit)
            {
                m_multiHitManager.OnHit(target);
            }
        }

        public void OnAvoid(CreatureScript target)
        {
            // Avoids are recorded even when multi-hit is off, though the manager is only consulted
            // when it is on.
            m_multiHitManager.OnHit(target);
        }

        public bool CanHitOnTriggerStay
        {
            get
            {
                return m_meleeMultiHit;
            }
        }

        public bool CanHit(CreatureScript target)
        {
            // Without multi-hit no per-target gate applies here.
            if (m_meleeMultiHit)
            {
                return m_multiHitManager.CanHit(target);
            }
            else
            {
                return true;
            }
        }

        public bool IsLongRange
        {
            get
            {
                // Long unless Short is set.
                if (m_script.m_rangeType == RangeType.Long)
                    return true;
                if (m_script.m_rangeType == RangeType.Short)
                    return false;

                // NOT SPECIFIED = LONG!
                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        public void OnDestroy()
        {
        }

        public void FixedUpdate()
        {
        }

        public void ModifyDealSize()
        {
        }
    }
}
