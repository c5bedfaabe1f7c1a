/*
 * Throws a projectile in an arc from an offset start toward a ground point, then explodes it
 * there. The constructor picks the destination near the target, or ahead when there is none, and
 * adds a random spread. From that it derives flight time, direction and a deceleration that makes
 * vertical speed zero at mid-flight. Update moves the projectile and its shadow until it drops
 * below the destination height in the second half of flight. Then it explodes, and FixedUpdate
 * destroys the object one fixed step later. The Melee option makes hits count only after
 * explosion, and each creature is hit at most once, tracked by NetID.
 */
using System.Collections.Generic;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine.Deals
{
    public class ThrowDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly GameObject m_explosionEffect;
        private readonly float m_speed;
        private readonly float m_verticalSpeed;
        private readonly ThrowDealOption m_throwDealOption;
        private bool m_exploded;
        private readonly HashSet<NetID> m_ignoreHashSet;
        private IEffectHandle m_effectHandle;
        private readonly Vector3 m_dir;
        private float m_elapsedTime;
        private bool m_destroy;
        private readonly float m_expiredTimeHalf;
        private Vector3 m_destination;
        private readonly float m_g;
        private IEffectHandle m_shadowHandle;
        private readonly float m_expiredTime;
        private readonly float m_startY;
        private float m_additionalDealSize;

        public ThrowDeal(DealDefineScript script, GameObject guideEffect, GameObject effect, GameObject explosionEffect, GameObject shadow, 
            Vector3 offset, float speed, float verticalSpeed, Common.ITarget target, float throwDestRandomRadius, ThrowDealOption throwDealOption,
            bool attachToTarget, float minRandomRaduis)
        {
            m_script = script;
            m_explosionEffect = explosionEffect;
            m_speed = speed;
            m_verticalSpeed = verticalSpeed;
            m_throwDealOption = throwDealOption;

            // Height before the offset is applied; the shadow's height starts from here.
            m_startY = m_script.transform.position.y;
            // The offset is rotated and scaled into world space, so it is given in the deal's
            // local axes.
            var finalOffset = m_script.transform.localToWorldMatrix.MultiplyVector(offset);
            m_script.transform.position += new Vector3(finalOffset.x, finalOffset.y, finalOffset.z);
            m_destination = m_script.transform.position;
            if (attachToTarget)
            {
                if(Util.IsNull(target))
                {
                    // With no target, the destination is 7 units along local forward; the Vector3
                    // becomes a Vector4 with w 0, so only rotation and scale apply, and the height
                    // is dropped.
                    Vector4 vec = m_script.transform.localToWorldMatrix * new Vector3(0,0,7);
                    m_destination += new Vector3(vec.x, 0, vec.z);
                }
                else
                {
                    m_destination = target.Position;
                }
            }
            
            // The spread is a random point in a disc of throwDestRandomRadius; with minimum 1, a
            // sample of length 0.4 is pushed out to length 1 in the same direction.
            Vector2 random = UnityEngine.Random.insideUnitCircle * throwDestRandomRadius;
            Vector3 finalRandom = new Vector3(random.x, 0, random.y);
            if (minRandomRaduis > 0 && finalRandom.magnitude < minRandomRaduis)
            {
                finalRandom.Normalize();
                finalRandom *= minRandomRaduis;
            }
            m_destination += finalRandom;
            m_destination = Util.GetValidWalkablePosition(m_destination);

            m_dir = m_destination - m_script.transform.position;
            // Flight time is distance over speed, so 20 units at speed 10 takes 2 seconds.
            m_expiredTime = m_dir.magnitude/speed;

            m_expiredTimeHalf = m_expiredTime*0.5f;

            m_dir.Normalize();
            // With half time 1 and verticalSpeed 5, m_g is 5, so vertical speed runs from 5 to 0
            // at mid-flight to -5 at the end.
            m_g = m_verticalSpeed/ (m_expiredTimeHalf);

            m_ignoreHashSet = new HashSet<NetID>();

            CreateTargetEffect(guideEffect, m_destination);
            CreateShadow(shadow);
            CreateEffect(effect);

            // Melee throws keep their collider size unchanged, matching the skip in OnDestroy.
            if (m_throwDealOption != ThrowDealOption.Melee) ModifyDealSize();
        }

        public void FixedUpdate()
        {
            // The first fixed step after explosion only sets m_destroy, and the second destroys
            // the object.
            if (!m_exploded) return;
            if (m_destroy)
                m_script.DestroyGameObject();
            m_destroy = true;
        }

        public void LateUpdate()
        {
        }

        public void Update()
        {
            if (m_exploded) return;
            m_elapsedTime += Engine.Instance.DeltaTime;
            var move = m_speed*Engine.Instance.DeltaTime*m_dir;
            // The arc is added on top of m_dir, which already carries any height difference to the
            // destination.
            var vSpeed = m_verticalSpeed - m_g*m_elapsedTime;
            move.y += vSpeed*Engine.Instance.DeltaTime;
            m_script.transform.position += move;
            if (m_shadowHandle != null)
            {
                // The shadow tracks the projectile horizontally but slides in a straight line from
                // start height to destination height.
                var shadowPos = new Vector3(m_script.transform.position.x, Mathf.Lerp(m_startY,m_destination.y,m_elapsedTime/m_expiredTime), m_script.transform.position.z);
                m_shadowHandle.Position = shadowPos;
            }

            // Landing is only checked after mid-flight, so a destination above the start does not
            // trigger it while rising.
            if (m_elapsedTime > m_expiredTimeHalf)
            {
                if (m_script.transform.position.y < m_destination.y)
                {
                    Explode();
                    ShowExplosionEffect();
                }
            }
        }

        public void OnDestroy()
        {
            if (m_throwDealOption == ThrowDealOption.Melee) return;
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere != null) sphere.radius -= m_additionalDealSize;
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            // For Melee, the first hit also sets the explosion, which turns on CanHit for others;
            // every hit creature is then ignored.
            if (m_throwDealOption == ThrowDealOption.Melee)
            {
                Explode();
            }
            m_ignoreHashSet.Add(target.NetID);
        }

        public void OnAvoid(CreatureScript target)
        {
        }

        public bool CanHitOnTriggerStay
        {
            get
            {
                // Melee throws report trigger-stay hits only once exploded; other throws always
                // do.
                if (m_throwDealOption == ThrowDealOption.Melee)
                    return m_exploded;
                return true;
            }
        }

        public bool CanHit(CreatureScript target)
        {
            if (m_ignoreHashSet.Contains(target.NetID))
                return false;
            // A creature already hit is refused before the Melee check.
            if (m_throwDealOption == ThrowDealOption.Melee)
                return m_exploded;
            return true;
        }

        public bool IsLongRange
        {
            get
            {
                if (m_script.m_rangeType == RangeType.Long)
                    return true;
                if (m_script.m_rangeType == RangeType.Short)
                    return false;
                // Any range type other than Long or Short counts as long range.
                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        private void CreateShadow(GameObject shadow)
        {
            if(shadow == null)
                return;
            m_shadowHandle = null;
            var eai = new EffectAttachInfo(shadow);
            m_shadowHandle = m_script.Attacker.AttachEffect(eai);
        }

        private void CreateEffect(GameObject effect)
        {
            m_effectHandle = null;
            if(effect == null)
                return;
            var eai = new EffectAttachInfo(effect);
            eai.Important = true;
            eai.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            eai.ParentTransform = m_script.transform;
            m_effectHandle = m_script.Attacker.AttachEffect(eai);
        }

        private void CreateTargetEffect(GameObject effect, Vector3 targetPos)
        {
            if(effect == null)
                return;
            var eai = new EffectAttachInfo(effect);
            eai.SetWorldCoordTransform(targetPos, Quaternion.identity);
            eai.Dettach = true;
            eai.Important = true;
            m_script.Attacker.AttachEffect(eai);
        }

        private void Explode()
        {
            m_exploded = true;
            if (m_shadowHandle != null)
            {
                // The shadow is removed at explosion, while the main effect is handled separately
                // by ShowExplosionEffect.
                m_shadowHandle.Destroy(false);
                m_shadowHandle = null;
            }
        }

        private void ShowExplosionEffect()
        {
            // The explosion effect appears only when a main effect exists, placed at that effect's
            // position and rotation and left detached.
            if (m_effectHandle != null)
            {
                if (m_explosionEffect != null)
                {
                    var eai = new EffectAttachInfo(m_explosionEffect);
                    eai.SetWorldCoordTransform(m_effectHandle.Position, m_effectHandle.Rotation);
                    eai.Dettach = true;
                    m_script.Attacker.AttachEffect(eai);
                }
                m_effectHandle.Destroy(false);
                m_effectHandle = null;
            }
        }

        public void ModifyDealSize()
        {
            // The added radius is stored so OnDestroy can subtract the same amount.
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null) return;
            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            sphere.radius += m_additionalDealSize;
        }
    }
}
