/*
 * Tracks a weapon-bone orb as a melee hit sphere that follows the bone but is kept at a fixed
 * height above the navmesh ground beneath it. The constructor finds the bone, makes the sphere
 * collider a trigger and records the bone's height above the attacker. Update then re-places the
 * deal each frame and tells the attacker's orb visual how far it was moved vertically. Lifetime
 * and repeat hits come from MaintainTimeManager and MultiHitManager, and OnDestroy resets the
 * visual offset.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class MeleeOrbDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly bool m_meleeMultiHit;

        private readonly MultiHitManager m_multiHitManager;
        private readonly MaintainTimeManager m_maintainTimeManager;

        /// <summary>
        /// Height of the weapon bone above the attacker's position at spawn, reused as the height
        /// above the sampled ground.
        /// </summary>
        private readonly float m_yOffset;
        private readonly Transform m_weaponBoneTransform;

        /// <summary>
        /// Set in OnDestroy so Update stops moving the deal or touching the visual afterwards.
        /// </summary>
        private bool m_destroyed;

        public MeleeOrbDeal(DealDefineScript script, float maintainTime, bool keepMaintainTime, bool meleeMultiHit, float dealInterval)
        {
            this.m_script = script;
            this.m_meleeMultiHit = meleeMultiHit;


            WeaponBoneInfo weaponBoneInfo;

            if (m_script.m_weaponBoneType == WeaponBoneType.WeaponBone1)
                weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo1;
            else
                weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo2;

            m_weaponBoneTransform = m_script.Attacker.GetBone(weaponBoneInfo.m_bone.name);

            if (m_weaponBoneTransform == null)
                throw new Exception("Cannot Find Weapon Bone.");

            // 콜라이더를 붙인다.
            SphereCollider collider = m_script.gameObject.GetComponent<SphereCollider>();

            // The sphere collider must already be on the deal object; it is not added here.
            collider.isTrigger = true;
            m_script.transform.position = m_weaponBoneTransform.position;

            m_yOffset = m_weaponBoneTransform.position.y - m_script.Attacker.Position.y;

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

        public void Update()
        {
            if (m_destroyed)
                return;

            // 피상 지형에 따라 속박.
            NavMeshHit hit;

            // Looks for the nearest navmesh point within 5 units of the bone. Example: a bone at y
            // 3 over ground at y 0, with m_yOffset 1.5, places the deal at y 1.5. Without a nearby
            // point the deal sits on the bone.
            if (NavMesh.SamplePosition(m_weaponBoneTransform.position, out hit, 5, NavMesh.AllAreas))
            {
                m_script.transform.position = hit.position + new Vector3(0, m_yOffset, 0);
            }
            else
            {
                m_script.transform.position = m_weaponBoneTransform.position;
            }

            ArchmageOrbScript visualScript = m_script.Attacker.ArchmageOrbScript;

            // Passes the vertical gap between the deal and the bone, so the visual can be drawn
            // where the hit sphere is.
            if (visualScript != null)
                visualScript.SetYOffset(m_script.transform.position.y - m_weaponBoneTransform.position.y);
        }

        public void OnDestroy()
        {
            m_destroyed = true;

            ArchmageOrbScript visualScript = m_script.Attacker.ArchmageOrbScript;

            if (visualScript != null)
                visualScript.SetYOffset(0);
        }

        /// <summary>
        /// No extra radius is applied to this deal, so OnDestroy has nothing to undo.
        /// </summary>
        public void ModifyDealSize()
        {
        }
    }
}
