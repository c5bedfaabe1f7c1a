/*
 * Runs a travelling vortex deal: it moves along the navmesh, lifts creatures it touches into the
 * air and drags every recorded target toward its centre each frame until its maintain time runs
 * out. The constructor attaches a NavMeshAgent, shifts the deal by the offset, grows the sphere
 * collider, spawns the effect and picks a boss to steer toward. Update advances elapsed time,
 * pulls targets, then calls MoveDeal and FireSubDeal. On expiry it destroys the effect, releases
 * the airborne targets it controls and destroys the deal. OnDestroy removes the agent and undoes
 * the collider growth made by ModifyDealSize.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class KineticPullDeal : IDeal
    {
        private readonly DealDefineScript m_script;
        /// <summary>
        /// Each creature that was hit, keyed by NetID. Entries are added once in OnHit and never
        /// removed, and every entry is pulled each frame and released on expiry.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_targets = new Dictionary<NetID, CreatureScript>();
        /// <summary>
        /// Seconds since construction, summed from Engine DeltaTime in Update. It is compared with
        /// m_maintainTime for expiry, pull strength and the start of chasing.
        /// </summary>
        private float m_elapsedTime;

        private readonly float m_pullSpeed;
        private readonly float m_moveSpeed;

        private readonly float m_maintainTime;
        private readonly MultiHitManager m_multiHitManager;
        private readonly float m_heightOffset;

        private IEffectHandle m_effectHandle;

        private readonly float m_explosionInterval;
        private readonly int m_explosionMaxCount;
        /// <summary>
        /// Countdown to the next explosion. It starts at explosionDelay and is reset to
        /// explosionInterval after each one.
        /// </summary>
        private float m_explosionRemainTime;
        private int m_explosionCount;

        private NavMeshAgent m_navMeshAgent;

        // 추적 관련 (적 보스를 따라가는 기능)
        private float m_chasingBossAfter = 0;
        /// <summary>
        /// Maximum turn rate toward the boss in degrees per second; zero or less disables chasing.
        /// </summary>
        private float m_chasingAngle = 0;
        private ITarget m_targetBoss = null;
        /// <summary>
        /// Current travel heading in degrees around Y. It is kept apart from the transform's
        /// rotation, which MoveDeal never changes.
        /// </summary>
        private float m_chasingRotateY = 0;

        /// <summary>
        /// Radius added to the sphere collider by ModifyDealSize, kept so OnDestroy can subtract
        /// the same amount.
        /// </summary>
        private float m_additionalDealSize = 0;

        /// <summary>
        /// When true, targets cannot avoid the pull and are always lifted.
        /// </summary>
        private bool m_notAvoidedMiss;

        public KineticPullDeal(DealDefineScript script, float maintainTime, float pullSpeed, float moveSpeed, Vector3 offset, GameObject effect, float dealInterval, float heightOffset, float explosionDelay, float explosionInterval, int explosionMaxCount, float chasingBossAfter, float chasingAngle, bool notAvoidedMiss)
        {
            this.m_script = script;
            this.m_maintainTime = maintainTime;
            this.m_pullSpeed = pullSpeed;
            this.m_moveSpeed = moveSpeed;
            m_multiHitManager = new MultiHitManager(true, dealInterval);
            this.m_heightOffset = heightOffset;
            this.m_explosionInterval = explosionInterval;
            this.m_explosionMaxCount = explosionMaxCount;
            this.m_explosionRemainTime = explosionDelay;
            this.m_chasingBossAfter = chasingBossAfter;
            this.m_chasingAngle = chasingAngle;
            this.m_notAvoidedMiss = notAvoidedMiss;

            this.m_script.gameObject.AddComponent<NavMeshAgent>();
            m_navMeshAgent = this.m_script.GetComponent<NavMeshAgent>();
            // The agent is driven only through Move, with obstacle avoidance off so it does not
            // steer around other agents.
            m_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

            // MultiplyVector applies the transform's rotation and scale but not its position, so
            // the offset becomes a world displacement that Move applies from the current spot.
            Vector3 pos = this.m_script.transform.localToWorldMatrix.MultiplyVector(offset);
            m_navMeshAgent.Move(pos);

            ModifyDealSize();
            CreateEffect(effect);
            FindBoss();

            // The heading is read after the offset move, so chasing starts from the deal's spawn
            // facing.
            m_chasingRotateY = this.m_script.transform.rotation.eulerAngles.y;
        }

        /// <summary>
        /// Scans all targets for a boss to chase, skipping types that are not boss types and the
        /// BossMonster type. A candidate with higher TargetPriority than the current pick replaces
        /// it regardless of distance. Otherwise it becomes the pick only when it is within 15 units
        /// of the attacker. Leaves m_targetBoss null when nothing qualifies.
        /// </summary>
        private void FindBoss()
        {
            ITarget target = null;

            foreach (CreatureScript other in Engine.Instance.CreatureRepository.TargetArray)
            {
                if (CreatureTypeHelper.IsBoss(other.CreatureType) == false)
                    continue;

                if (other.m_creatureType == CreatureType.BossMonster)
                    continue;

                if (target != null && other.TargetPriority > target.TargetPriority)
                {
                    target = other;
                }
                else
                {
                    float distance = CommonMath.GetDistance(m_script.Attacker.Position, other.Position);

                    if (distance > 15)
                        continue;

                    target = other;
                }
            }

            m_targetBoss = target;
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;

            var info = new Assets.Script.Engine.Effect.EffectAttachInfo(effect);

            info.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            // The effect is parented to the deal so it travels with it. The handle is kept so
            // Update can destroy it at expiry.
            info.ParentTransform = m_script.transform;

            info.Important = true;

            m_effectHandle = m_script.Attacker.AttachEffect(info);
        }

        #region Implementation of IDeal

        public void LateUpdate()
        {
        }

        /// <summary>
        /// Every hit is recorded in the hit history, but only the first hit on a creature adds it
        /// to m_targets and tries to lift it; later hits return early. Targets that are missed or
        /// cannot be lifted stay in m_targets and are still pulled each frame.
        /// </summary>
        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            m_multiHitManager.OnHit(target);

            dealResultOnHit = null;

            if(m_targets.ContainsKey(target.NetID))
                return;

            m_targets.Add(target.NetID, target);

            // 타격받는 대상.
            if (target.CanBePulled() && target.IsUnderMyControl)
            {

                // 끌어당기면 회피는 불가능하다.
                if (!m_notAvoidedMiss && target.CanAvoid(m_script.Attacker))
                {
                    target.ShowMiss(m_script.Attacker);
                }
                else
                {
                    // The airborne time is the deal's remaining life, so all lifted targets come
                    // down together when the deal expires. Example: maintainTime 3 and a hit at
                    // 1.2 s gives 1.8 s.
                    target.InTheAir(m_maintainTime - m_elapsedTime, m_script.Attacker, m_heightOffset, m_script.DealDefeatType, m_script.DealGroggyType);
                }
            }
        }

        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        public void Update()
        {
            float deltaTime = Engine.Instance.DeltaTime;

            m_elapsedTime += deltaTime;

            // Expiry is checked first, so nothing is pulled, moved or exploded after targets are
            // released.
            if (m_elapsedTime >= m_maintainTime)
            {
                if (m_effectHandle != null)
                {
                    m_effectHandle.Destroy(false);
                    m_effectHandle = null;
                }

                foreach (var target in m_targets.Values)
                    //  내 지배하에 있는지 다시 한 번 체크해줘야 함.
                    if (target.IsUnderMyControl)
                        target.ReleaseInTheAir();

                // 공중에 띄우고 나서 전달받는 키네틱 풀 델 파괴는 섬광유성 (게리킥) 연계 처리를 위함이다.
                m_script.FireDestroyDeal(true);
                m_script.DestroyGameObject();
                // Returning here keeps the pull and move steps below from running on a destroyed
                // deal.
                return;
            }

            // Pull ramps up with time: rate starts at 0.3 and reaches 1 at 70% of the maintain
            // time, and the step scales with its square. Example: pullSpeed 10 and deltaTime 0.02
            // give 0.02 × 10 × 0.09 = 0.018 units at the start, and 0.2 from 70% on.
            float rate = Mathf.Clamp01(0.3f + m_elapsedTime / m_maintainTime);
            float pullStep = deltaTime * m_pullSpeed * rate*rate;
           
            // 중앙으로 끌어당긴다.
            foreach (CreatureScript target in m_targets.Values)
                m_script.Pull(target, pullStep, m_script.transform.position, true);

            MoveDeal();
            FireSubDeal();
        }

        /// <summary>
        /// Fires up to m_explosionMaxCount explosions, the first after explosionDelay and then
        /// every explosionInterval, only while the deal is alive. Example: delay 0.5, interval 0.3
        /// and max 3 fire near 0.5, 0.8 and 1.1 s. At most one explosion fires per frame, and the
        /// reset drops any overshoot below zero.
        /// </summary>
        private void FireSubDeal()
        {
            if (m_explosionCount >= m_explosionMaxCount)
                return;

            m_explosionRemainTime -= Engine.Instance.DeltaTime;

            if (m_explosionRemainTime <= 0f)
            {
                m_script.FireSubDeal();
                Engine.Instance.Camera.Quake(m_script.Attacker.CreatureType);

                m_explosionRemainTime = m_explosionInterval;
                m_explosionCount++;

                foreach (CreatureScript target in m_targets.Values)
                {
                    // Each explosion re-hits only targets that are still present and currently in
                    // the InTheAir state.
                    if (Util.IsNull(target))
                        continue;

                    if (target.CurrentStateType != CreatureStateType.InTheAir)
                        continue;

                    target.OnHitInTheAir();
                }
            }
        }

        /// <summary>
        /// Moves the deal at m_moveSpeed per second through the agent. It goes straight along the
        /// transform's forward, or, once chasing is active, along a heading turned toward the boss.
        /// </summary>
        private void MoveDeal()
        {
            if (m_navMeshAgent != null)
            {
                if (m_navMeshAgent.isActiveAndEnabled)
                {
                    // 보스가 없거나 일정 시간이 지나기 전이거나 각도가 없다면 보스를 추적하지 않는다.
                    if (Util.IsNull(m_targetBoss) || m_elapsedTime < m_chasingBossAfter || m_chasingAngle <= 0)
                    {
                        Vector3 dir = m_script.transform.TransformDirection(Vector3.forward);
                        dir.Normalize();

                        Vector3 move = (m_moveSpeed * Engine.Instance.DeltaTime) * dir;
                        m_navMeshAgent.Move(move);
                    }
                    else
                    {
                        float rotateY = CommonMath.GetRotationY(m_script.transform.position, m_targetBoss.Position);
                        // DeltaAngle gives the signed shortest turn in -180..180, so the heading
                        // turns the short way round.
                        float angle = Mathf.DeltaAngle(m_chasingRotateY, rotateY);

                        // 범위를 벗어났다.
                        float angleOffset = m_chasingAngle * Engine.Instance.DeltaTime;

                        if (Math.Abs(angle) > angleOffset)
                        {
                            if (angle > 0)
                                m_chasingRotateY += angleOffset;
                            else
                                m_chasingRotateY -= angleOffset;
                        }

                        // 범위에 들어왔다.
                        else {
                            m_chasingRotateY = rotateY;
                        }

                        Vector3 dir = CommonMath.RotateToVec3(m_chasingRotateY);
                        Vector3 move = (m_moveSpeed * Engine.Instance.DeltaTime) * dir;
                        m_navMeshAgent.Move(move);
                    }
                }
            }
        }

        public void FixedUpdate()
        {
        }

        public bool CanHitOnTriggerStay { get { return true; } }

        public bool CanHit(CreatureScript target)
        {
            return m_multiHitManager.CanHit(target);
        }

        /// <summary>
        /// Long range unless the range type is Short.
        /// </summary>
        public bool IsLongRange { get
        {
            if (m_script.m_rangeType == RangeType.Long)
                return true;

            if (m_script.m_rangeType == RangeType.Short)
                return false;

            return true;
        } }

        public bool CanDamage()
        {
            return true;
        }

        public void OnDestroy()
        {
            // Removes the agent added in the constructor, then shrinks the sphere collider back by
            // the amount ModifyDealSize added.
            if (m_navMeshAgent != null)
            {
                UnityEngine.Object.Destroy(m_navMeshAgent);
                m_navMeshAgent = null;
            }

            SphereCollider collider = m_script.gameObject.GetComponent<SphereCollider>();

            if (collider != null)
            {
                collider.radius -= m_additionalDealSize;
            }
        }

        /// <summary>
        /// Grows the sphere collider by the attacker's additional deal radius stat and remembers
        /// the amount. Does nothing without a sphere collider.
        /// </summary>
        public void ModifyDealSize()
        {
            var collider = m_script.gameObject.GetComponent<SphereCollider>();

            if (collider == null)
                return;

            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;
            collider.radius += m_additionalDealSize;
        }
        #endregion
    }
}
