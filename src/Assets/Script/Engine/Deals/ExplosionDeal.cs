/*
 * Places an explosion at a chosen point. It shows a warning effect at once, the explosion effect
 * after a delay, and turns damage on after the delay plus the damage delay. Until activation
 * collision is off and every hit check says no. Once active, the deal lives for two fixed steps,
 * then fires its destroy notice and removes itself; it can end earlier when the hit cap is
 * reached. The ignore set lets each target be hit at most once, and the hit's result is chosen by
 * the target's distance from the center.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Script.Engine.Deals
{
    public class ExplosionDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        /// <summary>
        /// Cap on targets hit; zero or less means no cap.
        /// </summary>
        private readonly int m_maxHitCount;
        private readonly GameObject m_explosionEffect;
        private bool m_destroy;
        private int m_currentHitCount;
        private bool m_activated;
        /// <summary>
        /// Distance bands, sorted largest threshold first in the constructor.
        /// </summary>
        private readonly DealResultOnHitWithDistance[] m_dealResultOnHitWithDistances;
        private readonly HashSet<NetID> m_ignoreHashSet;

        private float m_additionalDealSize;

        public ExplosionDeal(DealDefineScript script, int maxHitCount, GameObject preExplosionEffect, GameObject explosionEffect,
            Vector3 offset, float randomRadius, float delay, float damageDelay, DealResultOnHitWithDistance[] dealResultOnHitWithDistances,
            bool attachToTarget, Common.ITarget target)
        {
            m_script = script;
            m_maxHitCount = maxHitCount;
            m_explosionEffect = explosionEffect;
            m_dealResultOnHitWithDistances = dealResultOnHitWithDistances;
            // Descending order makes OnHit's last match the tightest band that still contains the
            // target.
            Array.Sort(m_dealResultOnHitWithDistances,
                ((a, b) => b.DistanceLessThan.CompareTo(a.DistanceLessThan)));

            if (attachToTarget)
            {
                if (!Util.IsNull(target))
                {
                    // With a missing target the deal keeps its spawn position.
                    m_script.transform.position = target.Position;
                }
            }
            else
            {
                // 몬스터 기본 위치에서 offset만큼 떨어진 곳에서 랜덤 반지름만큼 떨어진 곳에 폭발!
                Vector3 calculatedOffset = offset;
                if (randomRadius > 0)
                {
                    // A random point in a disc of this radius. Its y becomes z, so the scatter
                    // stays on the ground plane; radius 2 shifts the point by up to 2 units.
                    Vector2 randomPosition = randomRadius * Random.insideUnitCircle;
                    calculatedOffset += new Vector3(randomPosition.x, 0, randomPosition.y);
                }
                // Offset and scatter are read in the deal's local space, so they turn with its
                // facing.
                m_script.transform.position = m_script.transform.TransformPoint(calculatedOffset);
            }
            // Off until Activate, so nothing is touched during the warning.
            m_script.CollisionEnabled = false;

            CreateEffect(preExplosionEffect);
            if (delay > 0)
            {
                m_script.StartCoroutine(ExplosionEffectCoroutine(delay));
            }
            else
            {
                CreateEffect(m_explosionEffect);
            }

            // Damage delay counts from when the explosion shows, not from spawn: delay 1 and
            // damageDelay 0.5 activate at 1.5 seconds.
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
                // The first active step only sets m_destroy, so the enabled collider survives one
                // full fixed step for triggers before the second step destroys the deal.
                if (m_destroy)
                {
                    m_script.FireDestroyDeal();
                    m_script.DestroyGameObject();
                }
                else
                {
                    m_destroy = true;
                }
            }
        }

        public void LateUpdate()
        {
        }

        public void ModifyDealSize()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null)
                return;

            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            sphere.radius += m_additionalDealSize;
        }

        private void Activate()
        {
            m_script.CollisionEnabled = true;
            m_activated = true;
            // The bonus is added on activation, so a deal destroyed before activating has zero to
            // remove in OnDestroy.
            ModifyDealSize();
        }

        /// <summary>
        /// An avoided target isn't added to the ignore set and stays eligible for a later hit.
        /// </summary>
        public void OnAvoid(CreatureScript target)
        {
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            m_ignoreHashSet.Add(target.NetID);

            float distance = (m_script.transform.position - target.Position).magnitude;
            // Example: thresholds 5, 3 and 1 are walked in that order. Distance 2 matches 5 and
            // then 3, so the 3 band wins; distance 6 matches none, and the result stays null.
            foreach (var result in m_dealResultOnHitWithDistances)
            {
                if (distance < result.DistanceLessThan)
                {
                    dealResultOnHit = result;
                }
            }

            // Reaching the cap destroys the deal directly, without the FireDestroyDeal call the
            // timed end makes.
            if (m_maxHitCount > 0)
            {
                m_currentHitCount++;
                if (m_currentHitCount >= m_maxHitCount)
                {
                    m_script.DestroyGameObject();
                }
            }
        }

        public bool CanHitOnTriggerStay
        {
            get
            {
                if (!m_activated)
                    return false;

                if (m_maxHitCount > 0 &&
                    m_currentHitCount >= m_maxHitCount)
                    return false;

                return true;
            }
        }

        public bool CanHit(CreatureScript target)
        {
            if (!m_activated)
                return false;

            if (m_maxHitCount > 0 &&
                m_currentHitCount >= m_maxHitCount)
                return false;

            // Each target is hit once; OnHit adds it to this set.
            return !m_ignoreHashSet.Contains(target.NetID);
        }

        public bool IsLongRange
        {
            get
            {
                // Short unless Long is set.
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
        }
    }
}
