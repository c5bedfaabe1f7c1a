/*
 * Turns a deal into a sticky grab that pins hit creatures to the attacker's weapon bone until the
 * deal ends. The constructor chooses the bone, records the collider's rotation relative to it and
 * widens the capsule by the attacker's stat. It may also stick a first target and attach a bullet
 * effect. OnHit collects distinct creatures up to m_maxHitCount and calls StartSticked on those
 * that pass CheckCreatureType, while LateUpdate keeps the sphere on the bone. The deal ends in
 * ProcessDestroyBefore, reached from FixedUpdate for ordinary sticks or from the timed bullet
 * phase in Update, which releases the recorded creatures and destroys the object.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class StickDealMulti : IDeal
    {
        /// <summary>
        /// Set false by ProcessDestroyBefore and by OnHit, and never set back to true, so once
        /// cleared CanHit and CanHitOnTriggerStay stay false for the rest of the deal.
        /// </summary>
        private bool m_canHit = true;
        private const float FROM_STICKDEAL_RADIUS = 2f;
        private readonly DealDefineScript m_script;
        private readonly MaintainTimeManager m_maintainTimeManager;
        /// <summary>
        /// Creatures stuck through OnHit, or the starting target when isFromStick; they count
        /// toward m_maxHitCount, block repeat hits by NetID and get EndSticked in
        /// ProcessDestroyBefore.
        /// </summary>
        private readonly List<CreatureScript> m_targetHandles;
        private readonly int m_maxHitCount;
        private readonly int m_animationID;
        private readonly bool m_isWeak;
        private readonly bool m_explosionStick;
        private float m_bulletTypeTime;
        private StickDealType m_stickDealType;
        private float m_additionalDealSize;
        private readonly Common.ITarget m_target;
        private readonly bool m_isFromStick;
        private readonly StickDefeatType m_defeatType;
        private readonly bool m_doNotStickBoss;
        private readonly SphereCollider m_sphere;
        private IEffectHandle m_effectHandle;
        private readonly bool m_doExplodeToBoss;
        private float m_elapsedTime;
        private Transform m_stickTargetTransform;
        /// <summary>
        /// Rotation of the collider relative to the bone, so LateUpdate can keep the collider's
        /// starting orientation as the bone turns.
        /// </summary>
        private Quaternion m_stickLocalRotation;
        private float m_maintainTime;
        private bool m_releaseDoNotKill;

        public StickDealMulti(DealDefineScript script, float maintainTime,
            int maxHitCount, bool keepMaintainTime, bool isWeak, StickDefeatType stickDefeatType,
            bool doNotStickBoss, bool explosionStick, GameObject bulletEffect, bool doExplodeToBoss,
            float bulletTypeTime, bool releaseDoNotKill, CreatureScript target = null, bool isFromStick = false)
        {
            m_script = script;
            // A cap of 0 or below becomes 1, so at least one creature can be stuck.
            m_maxHitCount = Math.Max(maxHitCount, 1);
            m_isFromStick = isFromStick;
            m_target = target;
            m_isWeak = isWeak;
            m_defeatType = stickDefeatType;
            m_doNotStickBoss = doNotStickBoss;
            m_doExplodeToBoss = doExplodeToBoss;
            m_explosionStick = explosionStick;
            m_bulletTypeTime = bulletTypeTime;

            m_sphere = m_script.gameObject.GetComponent<SphereCollider>();
            m_stickDealType = StickDealType.Attach;
            m_maintainTime = maintainTime;
            m_releaseDoNotKill = releaseDoNotKill;
            if (isFromStick)
            {
                // A stick that comes from another stick gets its own trigger sphere of radius 2
                // instead of reusing an existing SphereCollider; OnDestroy removes only this added
                // one.
                m_sphere = m_script.gameObject.AddComponent<SphereCollider>();
                m_sphere.radius = FROM_STICKDEAL_RADIUS;
                m_sphere.isTrigger = true;
                m_stickTargetTransform = m_script.m_weaponBoneType == WeaponBoneType.Back
                    ? m_script.Attacker.m_weaponBoneInfo1.m_bone
                    : m_script.Attacker.m_weaponBoneInfo2.m_bone;
            }
            else
            {
                m_stickTargetTransform = m_script.Attacker.m_weaponBoneInfo1.m_bone;
            }

            // Unparenting leaves the world rotation unchanged, so the offset on the next line
            // stays valid; the position set after it is overwritten each LateUpdate.
            m_sphere.transform.parent = null;
            m_stickLocalRotation = Quaternion.Inverse(m_stickTargetTransform.rotation) * m_sphere.transform.rotation;
            m_sphere.transform.localPosition = Vector3.zero;

            m_animationID = m_script.Attacker.AnimationID;
            m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_animationID, keepMaintainTime);
            m_targetHandles = new List<CreatureScript>();

            // When isFromStick is false, the starting target is stuck but not recorded, so it does
            // not count toward the cap and ProcessDestroyBefore does not call EndSticked on it.
            if (target != null && target.IsUnderMyControl)
            {
                if (isFromStick) m_targetHandles.Add(target);
                StickToAttacker(target);
            }
            ModifyDealSize();

            CreateEffect(bulletEffect);
        }

        private void CreateEffect(GameObject bulletEffect)
        {
            if (bulletEffect == null)
                return;

            var eai = new EffectAttachInfo(bulletEffect);
            eai.SetWorldCoordTransform(m_stickTargetTransform.position, m_stickTargetTransform.rotation);
            eai.Dettach = false;
            eai.ParentTransform = m_script.transform;
            m_effectHandle = m_script.Attacker.AttachEffect(eai);
        }

        private void StickToAttacker(CreatureScript target)
        {
            if (!CheckCreatureType(target.CreatureType))
                return;
            var defeatType = m_script.GetStickDefeatType(m_defeatType);
            if (m_isFromStick)
            {
                target.StartSticked(m_script.Attacker, m_script.m_weaponBoneType, defeatType, m_isWeak);
            }
            else target.StartSticked(m_script.Attacker, WeaponBoneType.WeaponBone1, defeatType, m_isWeak);
        }


        private bool CheckCreatureType(CreatureType creatureType)
        {
            if (creatureType == CreatureType.Statue) return false;
            if (creatureType == CreatureType.RaidBossMonster) return false;
            if (creatureType == CreatureType.ChapterBossMonster) return false;

            if (m_doNotStickBoss)
            {
                if (creatureType == CreatureType.PlayerCharacter) return true;
                if (creatureType == CreatureType.Monster) return true;
                if (creatureType == CreatureType.SemiBossMonster) return true;
                return false;
            }
            return true;
        }

        public void Update()
        {
            // The clock follows animator speed, so at speed 0.5 one second of frames adds 0.5.
            m_elapsedTime += Engine.Instance.DeltaTime * m_script.Attacker.AnimatorSpeed;
            // With m_bulletTypeTime 1.5 and m_maintainTime 4, the deal switches to Bullet once 1.5
            // has passed and then has 2.5 left, counted down at the same scaled rate.
            if (m_explosionStick && m_stickDealType == StickDealType.Attach && m_elapsedTime >= m_bulletTypeTime)
            {
                m_stickDealType = StickDealType.Bullet;
                m_maintainTime -= m_bulletTypeTime;
            }
            if (m_stickDealType == StickDealType.Bullet)
            {
                m_maintainTime -= Engine.Instance.DeltaTime * m_script.Attacker.AnimatorSpeed;
                if (m_maintainTime <= 0)
                    ProcessDestroyBefore();

                CheckNavMesh();
            }
        }

        private void CheckNavMesh()
        {
            if (m_stickDealType != StickDealType.Bullet)
                return;
            NavMeshHit hit;
            // The 65 mask is used as given; if no point lies within 2 units, the deal ends, first
            // moving onto a point found within 20 units when one exists.
            if (!NavMesh.SamplePosition(m_script.transform.position, out hit, 2f, 65))
            {
                if (NavMesh.SamplePosition(m_script.transform.position, out hit, 20f, 65))
                {
                    m_script.transform.position = hit.position;
                }
                ProcessDestroyBefore();
            }
        }

        public void OnDestroy()
        {
            var capsule = m_script.gameObject.GetComponent<CapsuleCollider>();
            // Removes exactly the radius ModifyDealSize added, restoring the capsule's original
            // size.
            if (capsule != null) capsule.radius -= m_additionalDealSize;
            if (m_isFromStick)
            {
                UnityEngine.Object.Destroy(m_sphere);
            }
        }

        public void FixedUpdate()
        {
            // Explosion sticks are timed only by the bullet phase in Update.
            if (m_explosionStick) return;

            // A false result from the manager, given the attacker's current animation ID, ends the
            // deal.
            if (!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID)) ProcessDestroyBefore();
        }

        public void LateUpdate()
        {
            // Following the bone in LateUpdate means the collider uses the bone pose after
            // animation for this frame.
            m_sphere.transform.position = m_stickTargetTransform.position;
            m_sphere.transform.rotation = m_stickTargetTransform.rotation * m_stickLocalRotation;
        }

        /// <summary>
        /// Hits are disabled first, then the stuck creatures are released and the effect is dropped
        /// before the destroy event fires and the object goes away.
        /// </summary>
        private void ProcessDestroyBefore()
        {
            m_canHit = false;
            foreach (var creatureScript in m_targetHandles)
            {
                if (Util.IsNull(creatureScript)) continue;
                creatureScript.EndSticked();
            }
            if (m_effectHandle != null)
            {
                m_effectHandle.Destroy(false);
                m_effectHandle = null;
            }
            // The releaseDoNotKill flag decides which destroy event is fired; both paths then
            // destroy the game object.
            if (m_releaseDoNotKill) m_script.FireDestroyDealWithDoNotKill(false);
            else m_script.FireDestroyDeal();
            m_script.DestroyGameObject();
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            // A bullet that touches a boss ends the deal, and nothing more is done for this hit.
            if (m_doExplodeToBoss && m_stickDealType == StickDealType.Bullet && CreatureTypeHelper.IsBoss(target.CreatureType))
            {
                ProcessDestroyBefore();
                return;
            }
            // For ordinary sticks, a new attacker animation stops all further hits for good;
            // explosion sticks ignore this.
            if (m_animationID != m_script.Attacker.AnimationID && !m_explosionStick)
            {
                m_canHit = false;
                return;
            }
            // Creatures not under local control are skipped without disabling hits.
            if (!target.IsUnderMyControl)
                return;
            // Reaching the cap disables hits, so a third creature meeting a cap of 2 ends
            // collecting.
            if (m_targetHandles.Count >= m_maxHitCount)
            {
                m_canHit = false;
                return;
            }
            foreach (var creatureScript in m_targetHandles)
            {
                if (Util.IsNull(creatureScript)) continue;
                if (creatureScript.NetID == target.NetID)
                    return;
            }
            if (m_isFromStick && target == m_target) return;


            // Tanks and statues are skipped before being recorded, so they do not use up the cap.
            if (target.CreatureType == CreatureType.Tank || target.CreatureType == CreatureType.Statue)
                return;
            m_targetHandles.Add(target);

            StickToAttacker(target);
        }

        public void OnAvoid(CreatureScript target)
        {

        }

        public bool CanHitOnTriggerStay
        {
            get { return m_canHit; }
        }

        public bool CanHit(CreatureScript target)
        {
            return m_canHit;
        }

        public bool IsLongRange
        {
            get
            {
                // Only the Long range type counts as long range; Short and any other value give
                // false.
                if (m_script.m_rangeType == RangeType.Long)
                    return true;
                if (m_script.m_rangeType == RangeType.Short)
                    return false;
                return false;
            }
        }

        public bool CanDamage()
        {
            return false;
        }

        /// <summary>
        /// With radius 1 and an AdditionalDealRadius of 0.3, the capsule becomes 1.3, and the 0.3
        /// is stored for OnDestroy to subtract.
        /// </summary>
        public void ModifyDealSize()
        {
            var capsule = m_script.gameObject.GetComponent<CapsuleCollider>();
            if (capsule == null)
                return;
            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            capsule.radius += m_additionalDealSize;
        }
    }
}
