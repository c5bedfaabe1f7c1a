/*
 * Leaves a trail of short-lived damage spheres that appear one by one at the attacker's current
 * position. The authored SphereCollider is disabled and serves as a template. Every spawn interval
 * a new trigger sphere copies its radius and center height, gets an optional explosion effect, and
 * is stored in a fixed array slot with its own lifetime. Each FixedUpdate counts down every live
 * sphere and removes expired ones with their effects. The deal is destroyed once its maintain time
 * has passed and no slot still holds a sphere. All spheres share one MultiHitManager that always
 * allows multiple hits, so the hit interval gates a target no matter which sphere touches it.
 */
using System;
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class DamageZoneDeal : IDeal
    {
        /// <summary>
        /// One spawned sphere with its remaining life and effect handle; its slot is set to null
        /// once the sphere is destroyed.
        /// </summary>
        private class ColliderInfo
        {
            public float RemainTime;
            public readonly SphereCollider Sphere;
            public IEffectHandle EffectHandle;

            public ColliderInfo(float remainTime, SphereCollider sphere, IEffectHandle effectHandle)
            {
                RemainTime = remainTime;
                Sphere = sphere;
                EffectHandle = effectHandle;
            }
        }
        private readonly DealDefineScript m_script;
        private readonly GameObject m_explosionEffect;
        private readonly float m_maintainTime;
        private readonly MultiHitManager m_multiHitManager;
        private readonly SphereCollider m_sphere;
        /// <summary>
        /// Spheres still to spawn. It counts down to zero, which also keeps m_index inside the
        /// array, since both start from colliderCount.
        /// </summary>
        private int m_colliderCount;
        private readonly float m_colliderSpawnInterval;
        private readonly Vector3 m_offset;
        /// <summary>
        /// Time gathered toward the next spawn.
        /// </summary>
        private float m_elapsedInterval;
        private float m_elpasedTime;
        private readonly ColliderInfo[] m_colliders;
        private int m_index;

        private float m_additionalDealSize;

        public DamageZoneDeal(DealDefineScript script, GameObject explosionEffect, float maintainTime, float hitInterval,
            int colliderCount, float colliderSpawnInterval, Vector3 offset)
        {
            m_script = script;
            m_explosionEffect = explosionEffect;
            m_maintainTime = maintainTime;
            m_colliderCount = colliderCount;
            m_colliderSpawnInterval = colliderSpawnInterval;
            m_offset = offset;
            m_multiHitManager = new MultiHitManager(true, hitInterval);
            m_sphere = m_script.gameObject.GetComponent<SphereCollider>();
            // Disabled so the template itself never hits; only the spawned copies do.
            m_sphere.enabled = false;
            // The bonus goes on the authored sphere once, so every spawned sphere copies it.
            ModifyDealSize();
            // One slot per sphere. Slots are filled in order by m_index and never reused.
            m_colliders = new ColliderInfo[colliderCount];
        }

        public void FixedUpdate()
        {
            m_elpasedTime += Engine.Instance.FixedDeltaTime;

            if (m_colliderCount > 0)
            {
                m_elapsedInterval += Engine.Instance.FixedDeltaTime;
                // The first sphere appears only after a full interval, not at start. Subtracting
                // keeps the overshoot so spawns stay evenly spaced, and at most one sphere spawns
                // per step.
                if (m_elapsedInterval > m_colliderSpawnInterval)
                {
                    m_elapsedInterval -= m_colliderSpawnInterval;
                    MakeSphereCollider();
                }
            }

            for (int i = 0; i < m_colliders.Length; i++)
            {
                if (m_colliders[i] == null)
                    continue;

                // Each sphere lives for the deal's maintain time, counted from its own spawn.
                m_colliders[i].RemainTime -= Engine.Instance.DeltaTime;
                if (m_colliders[i].RemainTime <= 0)
                {
                    UnityEngine.Object.Destroy(m_colliders[i].Sphere);
                    if (m_colliders[i].EffectHandle != null)
                    {
                        m_colliders[i].EffectHandle.Destroy(false);
                        m_colliders[i].EffectHandle = null;
                    }

                    m_colliders[i] = null;
                }
            }

            // Passing the maintain time alone isn't enough: the object stays until the last live
            // sphere expires. With colliderCount 0 the array is empty, and the deal ends on the
            // first step past the maintain time.
            if (m_elpasedTime > m_maintainTime)
            {
                bool isAllCollidersDestroyed = true;
                foreach (var info in m_colliders)
                {
                    if (info != null)
                    {
                        isAllCollidersDestroyed = false;
                        break;
                    }
                }
                if (isAllCollidersDestroyed)
                {
                    m_script.DestroyGameObject();
                }
            }
        }

        public void LateUpdate()
        {
        }

        private void MakeSphereCollider()
        {
            var sphere = m_script.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            // Copies the authored radius with the bonus ModifyDealSize added.
            sphere.radius = m_sphere.radius;
            // 폭팔 컬라이더 생성 위치
            var localPosition = m_script.transform.InverseTransformPoint(m_script.Attacker.Position) + m_offset;
            // Height comes from the template's center, so every sphere sits at the same local
            // level whatever the attacker's height.
            localPosition.y = m_sphere.center.y;
            sphere.center = localPosition;

            // 폭풍 이팩트
            IEffectHandle effectHandle = CreateEffect(sphere.transform.localToWorldMatrix.MultiplyPoint(localPosition),
                    sphere.transform.rotation);

            // The lifetime starts at the deal's maintain time.
            m_colliders[m_index] = new ColliderInfo(m_maintainTime, sphere, effectHandle);

            m_colliderCount--;
            m_index++;
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            // Every hit, like every avoid, restarts the target's interval. The result stays null,
            // so no distance-based result applies.
            m_multiHitManager.OnHit(target);
            dealResultOnHit = null;
        }

        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        public bool CanHitOnTriggerStay
        {
            // Always true: repeated hits while a target stays inside are gated only by the hit
            // interval.
            get { return true; }
        }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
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

        private IEffectHandle CreateEffect(Vector3 position, Quaternion rotation)
        {
            if (m_explosionEffect == null)
            {
                return null;
            }

            // The effect gets a world position and rotation rather than a parent transform.
            Effect.EffectAttachInfo attachInfo = new Effect.EffectAttachInfo(m_explosionEffect);
            attachInfo.SetWorldCoordTransform(position, rotation);
            attachInfo.Dettach = true;

            return m_script.Attacker.AttachEffect(attachInfo);
        }

        public bool CanDamage()
        {
            return true;
        }

        public void Update() { }

        /// <summary>
        /// Subtracts the bonus from the first SphereCollider GetComponent finds.
        /// </summary>
        public void OnDestroy()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere != null)
                sphere.radius -= m_additionalDealSize;
        }

        /// <summary>
        /// Runs in the constructor, before any copy exists, so the first sphere found is the
        /// template.
        /// </summary>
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
