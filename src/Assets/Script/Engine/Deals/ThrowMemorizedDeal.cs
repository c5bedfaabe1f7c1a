/*
 * Flies a projectile in a straight line at constant speed to a chosen point, then lands exactly on
 * it. The destination comes from the target or a point ahead, plus a random spread. On
 * destruction, the landing spot is handed to the attacker as SkillTargetPosition. Flight time is
 * distance over speed, and the projectile is turned to face its path. Update moves it until it
 * drops below the destination height or its time runs out, then explodes it and swaps in the
 * explosion effect. FixedUpdate fires the destroy event and destroys the object one fixed step
 * later, while OnHit, CanHit and the Melee rule follow the same pattern as the arcing throw.
 */
using System.Collections.Generic;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine.Deals
{
    public class ThrowMemorizedDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        private readonly GameObject m_explosionEffect;
        private readonly float m_speed;
        private readonly ThrowDealOption m_throwDealOption;
        private bool m_exploded;
        private readonly HashSet<NetID> m_ignoreHashSet;
        private IEffectHandle m_effectHandle;
        private readonly Vector3 m_dir;
        private float m_elapsedTime;
        private bool m_destroy;
        private Vector3 m_destination;
        private IEffectHandle m_shadowHandle;
        private readonly float m_expiredTime;
        private readonly float m_startY;
        private float m_additionalDealSize;

        public ThrowMemorizedDeal(DealDefineScript script, GameObject guideEffect, GameObject effect, GameObject explosionEffect, GameObject shadow,
            Vector3 offset, float speed, Common.ITarget target, float throwDestRandomRadius, ThrowDealOption throwDealOption,
            bool attachToTarget, float minRandomRaduis)
        {
            m_script = script;
            m_explosionEffect = explosionEffect;
            m_speed = speed;
            m_throwDealOption = throwDealOption;

            // Height before the offset is applied, used as the shadow's starting height.
            m_startY = m_script.transform.position.y;
            var finalOffset = m_script.transform.localToWorldMatrix.MultiplyVector(offset);
            m_script.transform.position += new Vector3(finalOffset.x, finalOffset.y, finalOffset.z);
            m_destination = m_script.transform.position;
            if (attachToTarget)
            {
                if (Util.IsNull(target))
                {
                    // With no target, the fallback is 5 units along local forward; w is 0, so the
                    // deal's position does not enter, and the height is dropped.
                    Vector4 vec = m_script.transform.localToWorldMatrix * new Vector3(0,0,5);
                    m_destination += new Vector3(vec.x, 0, vec.z);
                }
                else
                {
                    m_destination = target.Position;
                }
            }

            Vector2 random = UnityEngine.Random.insideUnitCircle * throwDestRandomRadius;
            Vector3 finalRandom = new Vector3(random.x, 0, random.y);
            // A random offset shorter than the minimum is stretched to the minimum length; a zero
            // vector stays zero, since Normalize leaves it at zero.
            if (minRandomRaduis > 0 && finalRandom.magnitude < minRandomRaduis)
            {
                finalRandom.Normalize();
                finalRandom *= minRandomRaduis;
            }
            m_destination += finalRandom;
            // The destination is passed through Util.GetValidPosition with the value 105, as
            // given.
            m_destination = Util.GetValidPosition(m_destination, 105);

            m_dir = m_destination - m_script.transform.position;
            // At 12 units and speed 6, the flight lasts 2 seconds, which also bounds landing in
            // Update.
            m_expiredTime = m_dir.magnitude / speed;

            m_dir.Normalize();
            // The rotation is set before CreateEffect, so the main effect starts facing the flight
            // direction.
            m_script.transform.rotation = Quaternion.LookRotation(m_dir);

            m_ignoreHashSet = new HashSet<NetID>();

            CreateTargetEffect(guideEffect, m_destination);
            CreateShadow(shadow);
            CreateEffect(effect);

            if (m_throwDealOption != ThrowDealOption.Melee) ModifyDealSize();
        }

        public void FixedUpdate()
        {
            // The first fixed step after explosion only sets m_destroy; the next fires the destroy
            // event and then destroys the object.
            if (!m_exploded) return;
            if (m_destroy)
            {
                m_script.FireDestroyDeal();
                m_script.DestroyGameObject();
            }
            m_destroy = true;
        }

        public void LateUpdate()
        {
        }

        public void Update()
        {
            if (m_exploded) return;
            m_elapsedTime += Engine.Instance.DeltaTime;
            // Movement is linear along m_dir, with no vertical arc, so height changes evenly
            // toward the destination.
            var move = m_speed * Engine.Instance.DeltaTime * m_dir;
            m_script.transform.position += move;
            if (m_shadowHandle != null)
            {
                var shadowPos = new Vector3(m_script.transform.position.x, Mathf.Lerp(m_startY, m_destination.y, m_elapsedTime / m_expiredTime), m_script.transform.position.z);
                m_shadowHandle.Position = shadowPos;
            }

            // Landing happens on dropping below destination Y or once the flight time has elapsed,
            // and the position is then snapped exactly onto it.
            if (m_script.transform.position.y < m_destination.y || m_elapsedTime >= m_expiredTime)
            {
                m_script.transform.position = m_destination;
                Explode();
                ShowExplosionEffect();
            }
        }

        public void OnDestroy()
        {
            // Runs before the Melee return, so every throw reports where it ended; after landing
            // this equals m_destination.
            m_script.Attacker.SkillTargetPosition = m_script.transform.position;
            if (m_throwDealOption == ThrowDealOption.Melee) return;
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere != null) sphere.radius -= m_additionalDealSize;
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
            // A Melee throw explodes on its first hit; the creature is recorded so CanHit refuses
            // it afterwards.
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
                // Melee throws allow trigger-stay hits only after exploding.
                if (m_throwDealOption == ThrowDealOption.Melee)
                    return m_exploded;
                return true;
            }
        }

        public bool CanHit(CreatureScript target)
        {
            // Repeat hits on the same NetID are refused whatever the option.
            if (m_ignoreHashSet.Contains(target.NetID))
                return false;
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
                // Unknown range types fall back to long range.
                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        private void CreateShadow(GameObject shadow)
        {
            if (shadow == null)
                return;
            m_shadowHandle = null;
            var eai = new EffectAttachInfo(shadow);
            m_shadowHandle = m_script.Attacker.AttachEffect(eai);
        }

        private void CreateEffect(GameObject effect)
        {
            m_effectHandle = null;
            if (effect == null)
                return;
            var eai = new EffectAttachInfo(effect);
            eai.Important = true;
            eai.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            eai.ParentTransform = m_script.transform;
            m_effectHandle = m_script.Attacker.AttachEffect(eai);
        }

        private void CreateTargetEffect(GameObject effect, Vector3 targetPos)
        {
            if (effect == null)
                return;
            var eai = new EffectAttachInfo(effect);
            eai.SetWorldCoordTransform(targetPos, Quaternion.identity);
            eai.Dettach = true;
            eai.Important = true;
            m_script.Attacker.AttachEffect(eai);
        }

        private void Explode()
        {
            // Exploding stops Update from moving the projectile and starts the two-step destroy in
            // FixedUpdate.
            m_exploded = true;
            if (m_shadowHandle != null)
            {
                m_shadowHandle.Destroy(false);
                m_shadowHandle = null;
            }
        }

        private void ShowExplosionEffect()
        {
            // With no main effect, no explosion effect is shown either.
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
            // The amount added is kept so OnDestroy can remove the same radius.
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null) return;
            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            sphere.radius += m_additionalDealSize;
        }
    }
}
