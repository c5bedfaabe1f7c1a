/*
 * Places an explosion at an offset from its spawn point. Once damage is active, it grows its
 * SphereCollider at a fixed speed up to the maximum radius, then removes itself one step later. A
 * warning effect shows at once, the explosion effect after the delay, and collision turns on after
 * the delay plus the damage delay. Hits run in one of two modes: melee multi-hit gates targets by
 * interval through a MultiHitManager, while single-hit mode uses an ignore set, distance bands and
 * an optional hit cap. OnDestroy puts the collider back to the radius it had before any bonus or
 * growth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class ExplosionGrowingDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly int m_maxHitCount;
        private readonly GameObject m_explosionEffect;
        private readonly float m_maxRadius;
        private readonly float m_radiusGrowingSpeed;
        private readonly DealResultOnHitWithDistance[] m_dealResultOnHitWithDistances;
        private int m_currentHitCount;
        private bool m_activated;
        private readonly SphereCollider m_sphere;
        /// <summary>
        /// Authored radius, read before any bonus or growth and restored in OnDestroy.
        /// </summary>
        private readonly float m_radius;
        private readonly HashSet<NetID> m_ignoreHashSet;
        private bool m_destroy;
        private readonly bool m_meleeMultiHit;
        private readonly MultiHitManager m_multiHitManager;

        private float m_additionalDealSize;

        public ExplosionGrowingDeal(DealDefineScript script, int maxHitCount, GameObject preExplosionEffect, GameObject explosionEffect,
            Vector3 offset, float delay, float damageDelay, float maxRadius, float radiusGrowingSpeed, DealResultOnHitWithDistance[] dealResultOnHitWithDistances,
            bool meleeMultiHit, float dealInterval)
        {
            m_script = script;
            m_maxHitCount = maxHitCount;
            m_explosionEffect = explosionEffect;
            m_maxRadius = maxRadius;
            m_radiusGrowingSpeed = radiusGrowingSpeed;
            m_dealResultOnHitWithDistances = dealResultOnHitWithDistances;
            // Largest threshold first, so OnHit's last match is the tightest band that still
            // contains the target.
            Array.Sort(m_dealResultOnHitWithDistances,
                ((a, b) => b.DistanceLessThan.CompareTo(a.DistanceLessThan)));

            // The offset is read in the deal's local space, so it turns with its facing.
            m_script.transform.position = m_script.transform.TransformPoint(offset);
            m_script.CollisionEnabled = false;
            m_sphere = m_script.GetComponent<SphereCollider>();
            m_radius = m_sphere.radius;
            m_meleeMultiHit = meleeMultiHit;
            m_multiHitManager = new MultiHitManager(meleeMultiHit, dealInterval);

            if (m_sphere == null)
                throw new Exception("Explosion Growing Deal must have Sphere Collider!");

            CreateEffect(preExplosionEffect);
            if (delay > 0)
            {
                m_script.StartCoroutine(ExplosionEffectCoroutine(delay));
            }
            else
            {
                CreateEffect(m_explosionEffect);
            }

            // Damage delay counts from when the explosion effect shows, not from spawn.
            damageDelay += delay;
            if (damageDelay > 0)
            {
                m_script.StartCoroutine(ActivateCoroutine(damageDelay));
            }
            else
            {
                Activate();
            }

            m_ignoreHashSet = new HashSet<NetID>();
        }

        private IEnumerator ExplosionEffectCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            CreateEffect(m_explosionEffect);
        }

        private IEnumerator ActivateCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            Activate();
        }

        public void FixedUpdate()
        {
            if (m_activated)
            {
                // Example: authored radius 1, bonus 0.5, speed 10 and fixed step 0.02 give 0.2 per
                // step from 1.5. After 17 steps the radius is 4.9; step 18 reaches 5.1 and is
                // clamped to a maximum of 5, and step 19 destroys the deal.
                m_sphere.radius += Engine.Instance.FixedDeltaTime * m_radiusGrowingSpeed;

                if (m_sphere.radius >= m_maxRadius)
                {
                    // The maximum is absolute, so the bonus doesn't raise it. If the radius plus
                    // bonus already exceeds it, the first active step clamps the radius down.
                    m_sphere.radius = m_maxRadius;

                    // The first step at full size sets the flag and the second destroys the deal,
                    // giving triggers one fixed step at the maximum radius.
                    if (m_destroy)
                    {
                        m_script.DestroyGameObject();
                    }
                    else
                    {
                        m_destroy = true;
                    }
                }
            }
        }

        public void LateUpdate()
        {
        }

        private void Activate()
        {
            m_script.CollisionEnabled = true;
            m_activated = true;
            // The bonus is added at activation, so growth starts from the authored radius plus the
            // bonus.
            ModifyDealSize();
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;

            if (m_meleeMultiHit)
            {
                // Multi-hit mode only records the hit: no distance result, no ignore set and no
                // hit cap.
                m_multiHitManager.OnHit(target);
            }
            else
            {
                m_ignoreHashSet.Add(target.NetID);

                float distance = (m_script.transform.position - target.Position).magnitude;
                foreach (var result in m_dealResultOnHitWithDistances)
                {
                    if (distance < result.DistanceLessThan)
                    {
                        dealResultOnHit = result;
                    }
                }

                // Zero or less means no cap. Reaching the cap destroys the deal without waiting
                // for full size.
                if (m_maxHitCount > 0)
                {
                    m_currentHitCount++;
                    if (m_currentHitCount >= m_maxHitCount)
                    {
                        m_script.DestroyGameObject();
                    }
                }
            }
        }

        public void OnAvoid(CreatureScript target)
        {
            // Avoids feed the manager in both modes, but only multi-hit mode reads it.
            m_multiHitManager.OnHit(target);
        }

        public bool CanHitOnTriggerStay
        {
            get
            {
                // Multi-hit allows trigger stays even before activation; single-hit only after it.
                return m_meleeMultiHit ? m_meleeMultiHit : m_activated;
            }
        }

        public bool CanHit(CreatureScript target)
        {
            if (m_meleeMultiHit)
            {
                // Activation isn't checked in this mode; only the interval gates the target.
                return m_multiHitManager.CanHit(target);
            }
            else
            {
                if (!m_activated)
                    return false;

                return !m_ignoreHashSet.Contains(target.NetID);
            }
        }

        public bool IsLongRange
        {
            get
            {
                if (m_script.m_rangeType == RangeType.Long)
                    return true;

                if (m_script.m_rangeType == RangeType.Short)
                    return false;

                // NOT SPECIFIED = SHORT!
                return false;
            }
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;

            Effect.EffectAttachInfo attachInfo = new Effect.EffectAttachInfo(effect);
            attachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            attachInfo.Dettach = true;
            attachInfo.Important = true;

            m_script.Attacker.AttachEffect(attachInfo);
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
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere != null)
                sphere.radius -= m_additionalDealSize;
            // This overwrites the subtraction above: growth changed the radius, so it is set back
            // to the value read at construction.
            m_sphere.radius = m_radius;
        }

        public void ModifyDealSize()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null)
                return;

            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            sphere.radius += m_additionalDealSize;
        }
    }
}
