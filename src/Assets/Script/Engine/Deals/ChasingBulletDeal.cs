/*
 * Flies a projectile in a straight line from its spawn point to the target's center in a fixed
 * time, set once from the starting distance divided by the speed. Each step puts it at the
 * matching fraction of the line from the start to the target's current center, so it follows a
 * moving target and its real speed changes. For example, with a distance of 12 and a speed of 6,
 * the flight takes 2 s, and at 1 s the bullet sits halfway along the current line. When the time
 * runs out the target is passed to ProcessHit, and OnHit then removes the effect and the object. A
 * target that is not a creature makes the constructor stop early, and the first FixedUpdate then
 * removes the bullet.
 */
using System;
using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    class ChasingBulletDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly CreatureScript m_target;
        private readonly Vector3 m_initPosition;

        private float m_elapsedChasingTime;
        private readonly float m_totalChasingTime;

        private IEffectHandle m_bulletEffectHandle;

        public ChasingBulletDeal(DealDefineScript script, ITarget target, float speed, Vector3 offset, GameObject effectObject)
        {
            m_script = script;
            m_target = target as CreatureScript;

            if(m_target == null) {
                return;
            }

            if(speed <= 0) {
                throw new Exception("speed of bullet type must be greater than 0.");
            }

            // Set pos
            m_script.transform.position = m_script.transform.TransformPoint(offset);
            // The start point is stored before CreateEffect, which places the effect at it; later
            // positions are always measured from this fixed point.
            m_initPosition = m_script.transform.position;

            CreateEffect(effectObject);

            var distance = (m_target.Center - m_initPosition).magnitude;
            m_totalChasingTime = distance / speed;

            m_elapsedChasingTime = 0.0f;
        }

        void CreateEffect(GameObject bulletEffect)
        {
            m_bulletEffectHandle = null;
            if(bulletEffect == null)
                return;

            var attachInfo = new EffectAttachInfo(bulletEffect);
            attachInfo.ParentTransform = m_script.transform;
            attachInfo.SetWorldCoordTransform(m_initPosition, m_script.transform.rotation);
            attachInfo.Important = true;
            m_bulletEffectHandle = m_script.Attacker.AttachEffect(attachInfo);
        }

        public void FixedUpdate()
        {
            // A missing or destroyed target removes the effect and the bullet instead of moving
            // it.
            if(Util.IsNull(m_target)) {
                if(m_bulletEffectHandle != null) {
                    m_bulletEffectHandle.Destroy(false);
                }
                m_script.DestroyGameObject();
                return;
            }

            m_elapsedChasingTime += Engine.Instance.FixedDeltaTime;
            // Once the flight time is used up, the hit is sent to the owning script and the bullet
            // is not moved again in this step.
            if (m_elapsedChasingTime >= m_totalChasingTime)
            {
                m_script.ProcessHit(m_target);
                return;
            }

            var towardTargetDir = m_target.Center - m_initPosition;
            var distance = towardTargetDir.magnitude;
            towardTargetDir.Normalize();

            var movePos = m_initPosition + towardTargetDir * distance * (m_elapsedChasingTime / m_totalChasingTime);
            m_script.transform.position = movePos;
            m_script.transform.rotation = Quaternion.LookRotation(towardTargetDir);
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// Any hit ends this bullet: its effect and game object are removed.
        /// </summary>
        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            if(m_bulletEffectHandle != null) {
                m_bulletEffectHandle.Destroy(false);
            }
            m_script.DestroyGameObject();
        }

        public void OnAvoid(CreatureScript target)
        {
        }

        public bool CanHitOnTriggerStay
        {
            get { return false; }
        }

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
                if (m_script.m_rangeType == RangeType.Long)
                {
                    return true;
                }

                if (m_script.m_rangeType == RangeType.Short)
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        public void Update()
        {
        }

        public void OnDestroy()
        {
        }

        public void ModifyDealSize()
        {
        }
    }
}
