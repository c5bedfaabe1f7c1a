/*
 * Implements an instant area hit: it shifts to an offset, spawns a detached explosion effect,
 * grows its colliders by the attacker's extra deal radius and then lives for only two fixed steps.
 * Each creature can be hit at most once, and the total number of hits is capped. On the second
 * FixedUpdate it fires its destroy event and destroys itself, and OnDestroy shrinks the colliders
 * back.
 */
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class MeleeAreaDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        /// <summary>
        /// Set on the first FixedUpdate and acted on by the second, which gives trigger callbacks
        /// one fixed step to land hits.
        /// </summary>
        private bool m_destroy;
        private readonly GameObject m_explosionEffect;

        // 히트 가능 개수 한정.
        private int m_maxHitCount;
        /// <summary>
        /// Cleared once the hit budget is spent, which blocks hits on every creature.
        /// </summary>
        private bool m_canHit;

        // 때렸던 대상에게 반복 히트가 불가능하도록 한다.
        private readonly HashSet<NetID> m_ignoreHashSet;

        private float m_additionalCapsuleDealRadius = 0;
        private float m_additionalSphereDealRadius = 0;
        private Vector3 m_additionalBoxSize;

        // 즉발형 Deal
        public MeleeAreaDeal(DealDefineScript script, GameObject explosionEffect, Vector3 offset, int maxHitCount)
        {
            m_canHit = true;
            m_script = script;
            m_explosionEffect = explosionEffect;
            // Clamped to at least one, so a zero or negative setting still allows a single hit.
            m_maxHitCount = Mathf.Max(1, maxHitCount);

            // TransformPoint places the area at the offset in its own local space. The deal is not
            // parented, so it stays there.
            m_script.transform.position = m_script.transform.TransformPoint(offset);

            CreateEffect();

            m_ignoreHashSet = new HashSet<NetID>();

            ModifyDealSize();
        }

        public void FixedUpdate()
        {
            if(m_destroy)
            {
                m_script.FireDestroyDeal();
                m_script.DestroyGameObject();
            }

            m_destroy = true;
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// Example: maxHitCount 3 allows three different creatures; the third hit drops the count
        /// to 0, and CanHit then rejects everyone.
        /// </summary>
        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            m_ignoreHashSet.Add(target.NetID);

            m_maxHitCount--;

            if (m_maxHitCount <= 0)
                m_canHit = false;
        }

        /// <summary>
        /// Avoids are not recorded, so they neither use up the hit budget nor add the creature to
        /// the ignore set.
        /// </summary>
        public void OnAvoid(CreatureScript target)
        {
        }

        /// <summary>
        /// No trigger-stay hits, so only the first contact with each creature counts.
        /// </summary>
        public bool CanHitOnTriggerStay { get { return false; } }

        public bool CanHit(CreatureScript target)
        {
            if (m_canHit == false)
                return false;

            return !m_ignoreHashSet.Contains(target.NetID);
        }

        public bool IsLongRange { get
        {
            if (m_script.m_rangeType == RangeType.Long)
                return true;

            if (m_script.m_rangeType == RangeType.Short)
                return false;

            return false;
        } }

        private void CreateEffect()
        {
            if (m_explosionEffect == null)
                return;

            var info = new Assets.Script.Engine.Effect.EffectAttachInfo(m_explosionEffect);

            info.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);

            // 히트시 폭발 이펙트니까 attached 를 끊자.
            info.Dettach = true;

            m_script.Attacker.AttachEffect(info);
        }

        public bool CanDamage()
        {
            return true;
        }

        public void Update()
        {
        }

        /// <summary>
        /// Subtracts exactly what ModifyDealSize added to each collider shape.
        /// </summary>
        public void OnDestroy()
        {
            SphereCollider sphere = m_script.gameObject.GetComponent<SphereCollider>();
            CapsuleCollider collider = m_script.gameObject.GetComponent<CapsuleCollider>();
            BoxCollider boxCollider = m_script.gameObject.GetComponent<BoxCollider>();

            if (sphere != null)
            {
                sphere.radius -= m_additionalSphereDealRadius;
            }

            if (collider != null)
            {
                collider.radius -= m_additionalCapsuleDealRadius;
            }

            if (boxCollider != null)
            {
                boxCollider.size -= m_additionalBoxSize;
            }
        }

        /// <summary>
        /// Spheres and capsules gain the radius. A box gains twice the radius per axis, which moves
        /// each face out by the radius.
        /// </summary>
        public void ModifyDealSize()
        {
            SphereCollider sphere = m_script.gameObject.GetComponent<SphereCollider>();
            CapsuleCollider collider = m_script.gameObject.GetComponent<CapsuleCollider>();
            BoxCollider boxCollider = m_script.gameObject.GetComponent<BoxCollider>();

            if (sphere != null)
            {
                m_additionalSphereDealRadius = m_script.Attacker.Stat.AdditionalDealRadius.Float;
                sphere.radius += m_additionalSphereDealRadius;
            }

            if (collider != null)
            {
                m_additionalCapsuleDealRadius = m_script.Attacker.Stat.AdditionalDealRadius.Float;
                collider.radius += m_additionalCapsuleDealRadius;
            }

            if (boxCollider != null)
            {
                m_additionalBoxSize = new Vector3(m_script.Attacker.Stat.AdditionalDealRadius.Float * 2, m_script.Attacker.Stat.AdditionalDealRadius.Float * 2, m_script.Attacker.Stat.AdditionalDealRadius.Float * 2);
                boxCollider.size += m_additionalBoxSize;
            }
        }
    }
}
