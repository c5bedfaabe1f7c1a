/*
 * A black hole deal placed at an offset that the attacker validates. It lasts maintainTime
 * seconds. A target is caught on its first hit, and every Update pulls all caught targets toward
 * the center with a strength that grows over time. A newly caught, pullable target under local
 * control either shows a miss, blocks, or is thrown into the air for the time remaining. While
 * alive it fires sub deals on a countdown up to a maximum count, each with a camera quake. On
 * expiry it removes its effect, spawns the destroy effect, fires the destroy deal and destroys
 * itself.
 */
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class BlackHoleDeal : IDeal
    {
        private readonly DealDefineScript m_script;

        private float m_remainTime;

        private readonly float m_speed;

        private readonly GameObject m_destroyEffect;

        private readonly float m_maintainTime;
        /// <summary>
        /// Targets caught by the deal, keyed by NetID. Entries are added on the first hit and kept
        /// for the deal's life.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_targets = new Dictionary<NetID, CreatureScript>();
        private readonly MultiHitManager m_multiHitManager;

        private IEffectHandle m_effectHandle;

        private readonly float m_explosionInterval = 0;
        private readonly int m_explosionMaxCount = 0;

        /// <summary>
        /// Starts at explosionDelay. After each sub deal it is reset to explosionInterval.
        /// </summary>
        private float m_explosionRemainTime = 0f;
        private int m_explosionCount = 0;
        /// <summary>
        /// Kept so OnDestroy can subtract exactly the radius that was added.
        /// </summary>
        private float m_additionalDealSize;

        private bool m_notAvoidedMiss = false; 

        public BlackHoleDeal(DealDefineScript script, float maintainTime, float speed, Vector3 offset, GameObject effect, GameObject destroyEffect, float dealInterval, float explosionDelay, float explosionInterval, int explosionMaxCount, bool notAvoidedMiss)
        {
            m_script = script;
            m_maintainTime = maintainTime;
            m_remainTime = maintainTime;
            m_speed = speed;
            m_destroyEffect = destroyEffect;
            m_explosionInterval = explosionInterval;
            m_explosionMaxCount = explosionMaxCount;
            m_explosionRemainTime = explosionDelay;
            m_notAvoidedMiss = notAvoidedMiss;

            Vector3 position = m_script.transform.TransformPoint(offset);

            // The offset point is passed through the attacker's GetValidPosition before use.
            m_script.transform.position = m_script.Attacker.GetValidPosition(position);
            m_multiHitManager = new MultiHitManager(true, dealInterval);

            ModifyDealSize();

            CreateEffect(effect);
        }

        public void ModifyDealSize()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null)
                return;
            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            // The sphere grows by the attacker's AdditionalDealRadius stat. OnDestroy shrinks it
            // by the same amount.
            sphere.radius = sphere.radius + m_additionalDealSize;
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;

            var effectInfo = new EffectAttachInfo(effect);
            effectInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);

            // Detached, so the effect stays at the spawn point rather than following the deal.
            effectInfo.Dettach = true;

            m_effectHandle = m_script.Attacker.AttachEffect(effectInfo);
        }

        public void Update()
        {
            // Dead bodies are dropped before the expiry check, so they also fall on the final
            // frame.
            FallDeadBodies();

            float deltaTime = Engine.Instance.DeltaTime;
            m_remainTime -= deltaTime;

            if (m_remainTime <= 0)
            {
                if (m_effectHandle != null)
                {
                    m_effectHandle.Destroy(false);
                    m_effectHandle = null;
                }

                // 빠져나갈 때 이펙트 생성
                if (m_destroyEffect != null)
                {
                    var effectInfo = new EffectAttachInfo(m_destroyEffect);
                    effectInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
                    effectInfo.Dettach = true;
                    m_script.Attacker.AttachEffect(effectInfo);
                }

                m_script.FireDestroyDeal(true);
                m_script.DestroyGameObject();

                return;
            }

            // The ratio starts at 0.3 and reaches 1 once 70% of the life has passed. Example:
            // maintain 4 and remain 3 give 0.55, squared to about 0.30 of full speed.
            float pullingRatio = Mathf.Clamp01(0.3f + ((m_maintainTime - m_remainTime) / m_maintainTime));
            float speed = deltaTime * m_speed * pullingRatio * pullingRatio;

            foreach (var target in m_targets.Values)
            {
                // Falling targets are skipped so the pull does not work against the fall started
                // in FallDeadBodies.
                if (target.CurrentStateType == CreatureStateType.Falling)
                {
                    continue;
                }

                m_script.Pull(target, speed, m_script.transform.position, false);
            }
            
            FireSubDeal();
        }
        
      
        private void FireSubDeal()
        {
            // Example: delay 1, interval 0.5 and max 3 give sub deals at about 1.0, 1.5 and 2.0
            // seconds, then stop. Ticks happen only while the deal is alive.
            if (m_explosionCount >= m_explosionMaxCount)
            {
                return;
            }

            m_explosionRemainTime -= Engine.Instance.DeltaTime;

            if (m_explosionRemainTime <= 0)
            {
                m_script.FireSubDeal();
                Engine.Instance.Camera.Quake(m_script.Attacker.CreatureType);
                m_explosionRemainTime = m_explosionInterval;
                m_explosionCount++;
            }
        }

        public void OnDestroy()
        {
            var sphere = m_script.gameObject.GetComponent<SphereCollider>();
            if (sphere == null)
                return;
            sphere.radius = sphere.radius - m_additionalDealSize;
        }

        /// <summary>
        /// Destroyed targets are skipped. Monsters under local control with zero or less Hp have
        /// their nav agent disabled before Fall, which uses their own attacker and facing.
        /// </summary>
        private void FallDeadBodies()
        {
            foreach (var target in m_targets.Values)
            {
                if (Util.IsNull(target))
                {
                    continue;
                }

                if (target.CreatureType == CreatureType.Monster && target.IsUnderMyControl && target.Hp.RawValue <= 0)
                {
                    target.SetEnableNavMeshAgent(false);
                    target.Fall(target.AttackerNetID, target.Position, target.Transform.eulerAngles.y);
                }
            }
        }

        public void FixedUpdate()
        {
            
        }

        public void LateUpdate()
        { 
            
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            m_multiHitManager.OnHit(target);

            dealResultOnHit = null;

            // Repeat hits on a caught target return here. Its pull continues through Update.
            if (m_targets.ContainsKey(target.NetID))
                return;

            m_targets.Add(target.NetID, target);

            // The miss check runs first unless notAvoidedMiss forces the hit, then guarding, and
            // otherwise the target is thrown into the air for the deal's remaining time.
            if (target.CanBePulled() && target.IsUnderMyControl)
            {
                if (!m_notAvoidedMiss && target.CanAvoid(m_script.Attacker))
                {
                    target.ShowMiss(m_script.Attacker);
                }
                else if (target.IsGuarding)
                {
                    target.Blocking(null, target.RotationY, true);
                }
                else
                {
                    target.InTheAir(m_remainTime, m_script.Attacker, 0f, m_script.DealDefeatType, m_script.DealGroggyType);
                }
            }
            
        }

        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }


        /// <summary>
        /// True, so targets that stay inside keep reaching OnHit, paced by MultiHitManager.
        /// </summary>
        public bool CanHitOnTriggerStay
        {
            get { return true; }
        }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
        }

        /// <summary>
        /// Long counts as long range, Short does not, and any other range type also counts as long.
        /// </summary>
        public bool IsLongRange
        {
            get
            {
                if (m_script.m_rangeType == RangeType.Long)
                    return true;

                if (m_script.m_rangeType == RangeType.Short)
                    return false;

                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

    }
}
