/*
 * Builds a melee hit area along the attacker's weapon: it finds the chosen weapon bone, fits a
 * trigger capsule to the blade's length and parents the deal to that bone so it swings with it.
 * MultiHitManager governs repeat hits. MaintainTimeManager governs lifetime and is consulted on
 * each FixedUpdate before the deal is destroyed. The capsule radius is widened by the attacker's
 * extra deal radius and narrowed back in OnDestroy.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class MeleeDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly bool m_meleeMultiHit;

        private readonly MultiHitManager m_multiHitManager;
        private readonly MaintainTimeManager m_maintainTimeManager;

        private float m_additionalDealSize = 0;

        public MeleeDeal(DealDefineScript script, float maintainTime, bool keepMaintainTime, bool meleeMultiHit, float dealInterval)
        {
            this.m_script = script;
            this.m_meleeMultiHit = meleeMultiHit;


            WeaponBoneInfo weaponBoneInfo;

            // WeaponBone1 selects the first bone info; any other value uses the second.
            if (m_script.m_weaponBoneType == WeaponBoneType.WeaponBone1)
                weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo1;
            else
                weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo2;

            Transform weaponTransform = m_script.Attacker.GetBone(weaponBoneInfo.m_bone.name);

            // A missing bone aborts construction with an exception before any collider is touched.
            if (weaponTransform == null)
                throw new Exception("Cannot Find Weapon Bone.");

            // 콜라이더를 붙인다.
            CapsuleCollider collider = m_script.gameObject.GetComponent<CapsuleCollider>();

            if (collider == null)
                collider = m_script.gameObject.AddComponent<CapsuleCollider>();

            collider.isTrigger = true;
            // Direction 2 is Unity's Z axis, so the capsule runs along local forward.
            collider.direction = 2;
            collider.radius = weaponBoneInfo.m_meleeDealRadius;
            // The capsule is centred m_offset plus half a length along the bone, and its height is
            // the length scaled by the rate. Example: offset 0.2, length 1 and rate 1.2 give
            // centre z 0.7 and height 1.2, covering z 0.1 to 1.3.
            collider.center = new Vector3(0, 0, weaponBoneInfo.m_offset + weaponBoneInfo.m_length * 0.5f);
            collider.height = weaponBoneInfo.m_length * weaponBoneInfo.m_meleeDealLengthRate;

            // 부모를 웨폰 본에 연결해주고, 로컬 위치를 리셋한다.
            m_script.transform.parent = weaponTransform.transform;
            m_script.transform.localPosition = Vector3.zero;
            // Turns local forward, which is the capsule axis, onto the bone info's weapon
            // direction.
            m_script.transform.localRotation = Quaternion.FromToRotation(Vector3.forward, weaponBoneInfo.m_direction);

            // Runs after the capsule radius is set from the bone info, so the stat is added on top
            // of it.
            ModifyDealSize();

            m_multiHitManager = new MultiHitManager(meleeMultiHit, dealInterval);
            m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_script.Attacker.AnimationID, keepMaintainTime);
        }

        public void FixedUpdate()
        {
            if (!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID))
                m_script.DestroyGameObject();
        }

        public void LateUpdate()
        {
        }

        public void Update()
        {
        }

        public void OnDestroy()
        {
            CapsuleCollider collider = m_script.gameObject.GetComponent<CapsuleCollider>();

            if (collider != null)
            {
                collider.radius -= m_additionalDealSize;
            }
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            m_multiHitManager.OnHit(target);
            dealResultOnHit = null;
        }

        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        public bool CanHitOnTriggerStay { get { return m_meleeMultiHit; } }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
        }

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

        public void ModifyDealSize()
        {
            CapsuleCollider collider = m_script.gameObject.GetComponent<CapsuleCollider>();

            if (collider == null)
                return;

            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            collider.radius += m_additionalDealSize;
        }
    }
}
