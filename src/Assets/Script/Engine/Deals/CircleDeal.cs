/*
 * Moves a deal object around the attacker on a flat circle for a set time, with an optional effect
 * parented to it. The constructor fixes the start angle from the attacker's facing, attaches the
 * effect and enlarges the colliders by the attacker's bonus radius. Each FixedUpdate then places
 * the object by elapsed time, and destroys it and its effect once the time runs out. Hits and
 * avoids both feed one MultiHitManager, and without multi-hit the first hit ends the deal.
 * OnDestroy takes back the recorded radius bonus.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class CircleDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly float m_speed;
        private readonly float m_radius;
        private IEffectHandle m_bulletEffectHandle;
        private Effect.EffectAttachInfo m_effectAttachInfo;
        private float m_elpasedTime;
        private readonly float m_maintainTime;
        private readonly MultiHitManager m_multiHitManager;
        private readonly bool m_multiHit;
        private readonly Vector3 m_offset;
        /// <summary>
        /// Start angle in degrees. It includes the attacker's yaw, read once in the constructor, so
        /// later turns of the attacker don't rotate the orbit.
        /// </summary>
        private readonly float m_angleOffset;

        /// <summary>
        /// Bonus added to each collider kind, kept so OnDestroy can subtract exactly what was
        /// added; a kind that is absent keeps zero.
        /// </summary>
        private float m_additionalSphereDealSize;
        private float m_additionalCapsuleDealSize;

        public CircleDeal(DealDefineScript script, float maintainTime, float speed,
                          GameObject effect, float radius, float angleOffset, bool multiHit, float dealInterval,
                          Vector3 offset)
        {
            m_script = script;
            m_speed = speed;
            m_radius = radius;
            m_angleOffset = angleOffset + m_script.Attacker.RotationY;
            m_maintainTime = maintainTime;
            m_multiHit = multiHit;
            m_offset = offset;

            CreateEffect(effect);

            m_multiHitManager = new MultiHitManager(multiHit, dealInterval);
            ModifyDealSize();
        }

        private void CreateEffect(GameObject bulletEffect)
        {
            m_bulletEffectHandle = null;

            if (bulletEffect == null)
            {
                return;
            }

            // Parented to the deal's transform, so the effect travels along the orbit with it.
            m_effectAttachInfo = new Effect.EffectAttachInfo(bulletEffect)
            {
                ParentTransform = m_script.transform,
                Important = true,
            };

            m_bulletEffectHandle = m_script.Attacker.AttachEffect(m_effectAttachInfo);
        }

        public void FixedUpdate()
        {
            // Converts degrees to radians. Example: with speed 90 and offset 0, after 1 second the
            // angle is 90 degrees, giving x = radius and z = 0; at time 0 the point lies radius
            // units along +z.
            var angle = (m_speed * m_elpasedTime + m_angleOffset) * Mathf.PI / 180f;
            var localPosition = new Vector3(m_radius * Mathf.Sin(angle), 0, m_radius * Mathf.Cos(angle));

            m_script.transform.position = m_script.Attacker.Position + localPosition;
            // The offset is applied after placing and is read in the deal's own local space at its
            // new position, so it turns and scales with the deal's transform.
            m_script.transform.position = m_script.transform.TransformPoint(m_offset);

            // Time advances after placing, so the first step uses elapsed time zero and the exact
            // start angle.
            m_elpasedTime += Engine.Instance.FixedDeltaTime;

            // The test is strictly greater, so a step that lands exactly on the maintain time
            // still runs.
            if (m_elpasedTime > m_maintainTime)
            {
                if (m_bulletEffectHandle != null)
                {
                    m_bulletEffectHandle.Destroy(false);
                }

                m_script.DestroyGameObject();
            }
        }

        public void LateUpdate()
        {
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            // The hit is recorded even when the deal is about to be destroyed below.
            m_multiHitManager.OnHit(target);

            if (!m_multiHit)
            {
                if (m_bulletEffectHandle != null)
                {
                    m_bulletEffectHandle.Destroy(false);
                }

                m_script.DestroyGameObject();
            }
        }

        public void OnAvoid(CreatureScript target)
        {
            // An avoided target is recorded like a hit, so it waits out the same interval before
            // it can be struck again.
            m_multiHitManager.OnHit(target);
        }

        public bool CanHitOnTriggerStay
        {
            // Staying inside the trigger only counts again in multi-hit mode.
            get { return m_multiHit; }
        }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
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

        public void Update()
        {
        }

        /// <summary>
        /// Subtracts only the stored bonus from each collider found.
        /// </summary>
        public void OnDestroy()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            var capsule = m_script.gameObject.GetComponent<CapsuleCollider>();

            if (sphere != null)
                sphere.radius -= m_additionalSphereDealSize;
            if (capsule != null)
                capsule.radius -= m_additionalCapsuleDealSize;
        }

        public void ModifyDealSize()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            var capsule = m_script.gameObject.GetComponent<CapsuleCollider>();

            if (sphere != null)
            {
                // The same attacker stat is added to both a sphere and a capsule when the object
                // has both.
                m_additionalSphereDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
                sphere.radius += m_additionalSphereDealSize;
            }
            if (capsule != null)
            {
                m_additionalCapsuleDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
                capsule.radius += m_additionalCapsuleDealSize;
            }
        }
    }
}
