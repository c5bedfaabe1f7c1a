/*
 * Creates a melee hit area that is parented to the attacker so it follows them, optionally
 * spinning around Y. It lives while the attacker's starting animation continues and its maintain
 * time lasts. The constructor offsets and parents the transform, sets up the hit interval and
 * lifetime trackers, grows any colliders by the attacker's extra deal radius and spawns an effect.
 * FixedUpdate destroys the deal when MaintainTimeManager reports the end, and OnDestroy reverses
 * the collider growth.
 */
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class MeleeAreaAttachedDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly bool m_meleeMultiHit;
        private readonly float m_rotateSpeed;

        private readonly MultiHitManager m_multiHitManager;
        private readonly MaintainTimeManager m_maintainTimeManager;

        /// <summary>
        /// Amounts added per collider shape by ModifyDealSize, kept so OnDestroy can subtract
        /// exactly what was added.
        /// </summary>
        private float m_additionalCapsuleDealRadius = 0;
        private float m_additionalSphereDealRadius = 0;
        private Vector3 m_additionalBoxSize;

        // 공격범위가 붙어다니는 딜.
        public MeleeAreaAttachedDeal(DealDefineScript script, Vector3 offset, float maintainTime, bool meleeMultiHit, float interval, float rotateSpeed, GameObject bulletEffect)
        {
            this.m_script = script;
            this.m_meleeMultiHit = meleeMultiHit;
            this.m_rotateSpeed = rotateSpeed;

            m_multiHitManager = new MultiHitManager(meleeMultiHit, interval);

            // TransformPoint applies the offset in the deal's own local space before parenting.
            // Setting parent keeps the world position, so the area then holds that spot relative
            // to the attacker.
            m_script.transform.position = m_script.transform.TransformPoint(offset);
            m_script.transform.parent = m_script.Attacker.transform;

            // keepMaintainTime is false, so the deal ends on the first fixed step where the
            // attacker's AnimationID differs from the one captured here.
            m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_script.Attacker.AnimationID, false);

            ModifyDealSize();
            CreateEffect(bulletEffect);
        }

        private void CreateEffect(GameObject bulletEffect)
        {
            if (bulletEffect == null)
                return;

            var info = new Assets.Script.Engine.Effect.EffectAttachInfo(bulletEffect);

            // The effect is placed at the deal's world pose at spawn time.
            info.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);

            // 부모를 가진 이펙트니까 부모로 같이 삭제되도록 만들자.
            info.Dettach = false;

            m_script.Attacker.AttachEffect(info);
        }

        #region Implementation of IDeal

        public void FixedUpdate()
        {
            // MaintainTimeManager is advanced once per fixed step, and a false result destroys the
            // deal.
            if (!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID))
                m_script.DestroyGameObject();
        }

        public void LateUpdate()
        {
        }

        public void Update()
        {
            // 회전 옵션이 설정된 경우 회전시킨다.
            if (m_rotateSpeed != 0)
            {
                Vector3 euler = m_script.transform.rotation.eulerAngles;
                euler.y += m_rotateSpeed * Engine.Instance.DeltaTime;
                m_script.transform.rotation = Quaternion.Euler(euler);
            }
        }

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
        /// Hits and avoids both stamp the hit history, so either one starts the interval before the
        /// same creature can be hit again.
        /// </summary>
        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            m_multiHitManager.OnHit(target);
        }

        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        /// <summary>
        /// Trigger-stay hits are allowed only for multi-hit deals.
        /// </summary>
        public bool CanHitOnTriggerStay { get { return m_meleeMultiHit; } }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
        }

        /// <summary>
        /// Short range unless the range type is Long.
        /// </summary>
        public bool IsLongRange { get
        {
            if (m_script.m_rangeType == RangeType.Long)
                return true;

            if (m_script.m_rangeType == RangeType.Short)
                return false;

            return false;
        } }

        public bool CanDamage()
        {
            return true;
        }

        /// <summary>
        /// Each collider shape present grows by the attacker's additional deal radius. A box grows
        /// by twice the radius on each axis, so each face moves out by the radius. Example: radius
        /// 0.5 turns a 2×2×2 box into 3×3×3.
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
        #endregion
    }
}
