/*
 * Drives one projectile attack through up to four phases: fly forward, optionally pause, home in
 * on a series of enemies, and for a boomerang fly back to the attacker. Each fixed step runs
 * UpdatePhase, which handles the time-based phase changes, and then MovePhase, which moves the
 * transform and handles the distance, speed and arrival-based changes and the bullet's
 * destruction. OnHit and CanHit share the hit count, the chase target and the retarget flag with
 * the chasing movement, so a hit can send the bullet to a new enemy or make it fly straight on.
 * The collider radius grown in ModifyDealSize is shrunk by the same stored amount in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using UnityEngine;
using ServerLibrary.Packets;


namespace Assets.Script.Engine.Deals
{
    public class BulletDeal : IDeal
    {
        /// <summary>
        /// Go flies along m_dir; BeforeChasing holds the bullet still; ChasingTarget steers toward
        /// enemies; Back pulls the bullet home to the attacker.
        /// </summary>
        private enum Phase
        {
            Go,
            BeforeChasing,
            ChasingTarget,
            Back,
        }

        private readonly DealDefineScript m_script;
        private readonly float m_maxDistance;
        private ITarget m_target;
        private float m_speed;
        private readonly float m_acceleration;
        /// <summary>
        /// Distance covered in Go and ChasingTarget together; it is compared with m_maxDistance in
        /// both phases.
        /// </summary>
        private float m_elapsedDistance;
        private readonly float m_rotateSpeed;
        private Vector3 m_dir;
        private readonly GameObject m_bulletDestroyEffect;
        private IEffectHandle m_bulletEffectHandle;
        /// <summary>
        /// Total lifetime, advanced in UpdatePhase on every step; the chase start, the pause end
        /// and hit counting are all measured against it.
        /// </summary>
        private float m_elpasedTime;
        private readonly MultiHitManager m_multiHitManager;
        private readonly bool m_multiHit;
        private readonly int m_maxHitCount;
        private readonly float m_chasingSpeed;
        private readonly float m_stopTimeBeforeChasing;
        private readonly bool m_firstHitKeepGoing;
        /// <summary>
        /// Set by OnHit when m_firstHitKeepGoing is true; after that the chasing phase moves in a
        /// straight or rotating line instead of steering.
        /// </summary>
        private bool m_isFirstHit;
        private readonly float m_chaseTargetAfter;
        /// <summary>
        /// Starts true, so the first ChasingTarget step picks a target; it is set again whenever
        /// the current target is hit, is dead or has been reached.
        /// </summary>
        private bool m_changeTarget;
        /// <summary>
        /// Every target ever chosen is added here, so later searches never pick the same NetID
        /// twice.
        /// </summary>
        private readonly HashSet<NetID> m_excludeTargets;
        private int m_hitCount;
        private bool m_isFirstChasingTarget;
        /// <summary>
        /// Time spent moving; it drives the acceleration in Go and does not advance while the
        /// bullet pauses in BeforeChasing.
        /// </summary>
        private float m_elpasedMoveTime;
        private readonly bool m_isBoomerang;
        private readonly float m_acceleration2;
        private readonly float m_chasingTime;
        private readonly bool m_useChasing;
        private float m_elapsedChasingTime;
        private float m_elapsedBackTime;
        private float m_additionalDealSize;
        private float m_verticalSpeed;
        private Phase m_phase;

        public BulletDeal(DealDefineScript script, float maxDistance, float speed, float acceleration,
            float rotateSpeed, Vector3 offset, float rotateY, GameObject bulletEffect, GameObject bulletDestroyEffect,
            bool multiHit, float dealInterval, float chaseTargetAfter, int maxHitCount, float chasingSpeed,
            float stopTimeBeforeChasing, bool isBoomerang, float acceleration2, float chasingTime, float verticalSpeed,
            bool verticalLock, ITarget target, bool firstHitKeepGoing)
        {
            m_script = script;
            m_maxDistance = maxDistance;
            m_speed = speed;
            m_acceleration = acceleration;
            m_rotateSpeed = rotateSpeed;
            m_bulletDestroyEffect = bulletDestroyEffect;
            m_multiHit = multiHit;
            m_maxHitCount = maxHitCount;
            m_chasingSpeed = chasingSpeed;
            m_stopTimeBeforeChasing = stopTimeBeforeChasing;
            m_isBoomerang = isBoomerang;
            m_acceleration2 = acceleration2;
            m_chasingTime = chasingTime;
            m_verticalSpeed = verticalSpeed;
            m_firstHitKeepGoing = firstHitKeepGoing;


            // A chasing time of zero or less turns chasing off completely, even when
            // chaseTargetAfter is set.
            if (m_chasingTime > 0)
                m_useChasing = true;
            m_chaseTargetAfter = chaseTargetAfter;

            // A boomerang has no distance limit, so its Go phase ends only when deceleration
            // brings its speed to zero or below, and its chase ends only on chasing time.
            if (isBoomerang)
                m_maxDistance = float.MaxValue;

            if (m_speed <= 0)
                throw new Exception("speed of bullet type must be greater than 0.");
            if (m_maxDistance < 0f)
                throw new Exception("Max Distance of bullet type cannot be below Zero");
            // Sets the vertical speed so the bullet reaches the target's height by the time it
            // covers the flat distance at its starting speed. For example, a target 10 units away
            // horizontally and 2 units higher with speed 5 gives a time of 2 and a vertical speed
            // of 1 per second. With verticalLock, or without an attackable target, the passed
            // verticalSpeed stays.
            if (!verticalLock && !Util.IsNull(target) &&
                m_script.Attacker.IsAttackable(target as CreatureScript)) //목표점이 있으면 방향 계산
            {
                Vector3 attackerPostion = m_script.Attacker.Position;

                var targetPostion = target.Position;
                float verticalDistance = targetPostion.y - attackerPostion.y;
                attackerPostion.y = 0;
                targetPostion.y = 0;
                float distance = CommonMath.GetDistance(attackerPostion, targetPostion);
                float time = distance/m_speed;
                // If the target stands directly above or below the attacker, the time is zero and
                // the passed vertical speed is kept, which avoids a division by zero.
                if (time > 0)
                {
                    m_verticalSpeed = verticalDistance/time;
                }
            }


            // The flight direction is the attacker-facing yaw plus rotateY; the offset is then
            // applied in the bullet's own local space before the effect is created, so the effect
            // spawns at the offset point.
            m_dir = CommonMath.RotateToVec3(m_script.transform.rotation.eulerAngles.y + rotateY);
            m_dir.Normalize();
            m_script.transform.position = m_script.transform.TransformPoint(offset);

            CreateEffect(bulletEffect);

            m_multiHitManager = new MultiHitManager(multiHit, dealInterval);

            m_changeTarget = true;
            m_excludeTargets = new HashSet<NetID>();

            m_isFirstChasingTarget = true;
            m_phase = Phase.Go;

            ModifyDealSize();
        }

        /// <summary>
        /// Grows the sphere collider by the attacker's extra deal radius and keeps the amount so
        /// OnDestroy can take exactly that much back off. Without a SphereCollider nothing is
        /// stored, and OnDestroy has nothing to undo.
        /// </summary>
        public void ModifyDealSize()
        {
            var shpereCollider = m_script.gameObject.GetComponent<SphereCollider>();
            if (shpereCollider == null)
            {
                return;
            }

            m_additionalDealSize = m_script.Attacker.Stat.AdditionalDealRadius.Float;

            shpereCollider.radius += m_additionalDealSize;
        }

        /// <summary>
        /// The effect is parented to the bullet transform, so it follows the bullet; DestroyBullet
        /// later reads its last position for the destroy effect.
        /// </summary>
        void CreateEffect(GameObject bulletEffect)
        {
            m_bulletEffectHandle = null;
            if (bulletEffect == null)
                return;
            var attachInfo = new EffectAttachInfo(bulletEffect);
            attachInfo.Important = true;
            attachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            attachInfo.ParentTransform = m_script.transform;
            m_bulletEffectHandle = m_script.Attacker.AttachEffect(attachInfo);
        }


        public void FixedUpdate()
        {
            UpdatePhase();
            MovePhase();
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// Makes only the time-based phase changes. For example, chaseTargetAfter 0.5 and
        /// stopTimeBeforeChasing 0.2 leave Go after 0.5 s, pause until 0.7 s, and then chase. A
        /// chaseTargetAfter of zero or less keeps the bullet in Go, so it can chase only through
        /// the boomerang path in MovePhase.
        /// </summary>
        void UpdatePhase()
        {
            m_elpasedTime += Engine.Instance.FixedDeltaTime;

            switch (m_phase)
            {
                case Phase.Go:
                    if (m_useChasing && (m_chaseTargetAfter > 0 && m_elpasedTime > m_chaseTargetAfter))
                    {
                        if (m_stopTimeBeforeChasing > 0)
                        {
                            m_phase = Phase.BeforeChasing;
                        }
                        else
                        {
                            m_phase = Phase.ChasingTarget;
                        }
                    }
                    break;

                case Phase.BeforeChasing:
                    if (m_elpasedTime > (m_chaseTargetAfter + m_stopTimeBeforeChasing))
                    {
                        m_phase = Phase.ChasingTarget;
                    }
                    break;

                case Phase.ChasingTarget:
                    break;

                case Phase.Back:
                    break;
            }
        }

        /// <summary>
        /// Moves the bullet for the current phase and makes the transitions based on distance,
        /// speed and arrival; BeforeChasing does no move, which produces the pause.
        /// </summary>
        void MovePhase()
        {
            switch (m_phase)
            {
                case Phase.Go:
                    m_elpasedMoveTime += Engine.Instance.FixedDeltaTime;
                    // Speed changes linearly with move time. For example, speed 10 and
                    // acceleration -5 reach 0 after 2 s, which ends Go: a boomerang then chases or
                    // returns, and any other bullet is destroyed.
                    float curSpeed = m_speed + m_acceleration*m_elpasedMoveTime;
                    float deltaDistance = curSpeed*Engine.Instance.FixedDeltaTime;

                    ProcessMove(deltaDistance);

                    m_elapsedDistance += deltaDistance;
                    if (curSpeed <= 0 || m_elapsedDistance > m_maxDistance)
                    {
                        if (m_isBoomerang)
                        {
                            if (m_useChasing)
                            {
                                m_phase = Phase.ChasingTarget;
                            }
                            else
                            {
                                m_phase = Phase.Back;
                            }
                        }
                        else
                        {
                            DestroyBullet();
                        }
                    }
                    break;

                case Phase.BeforeChasing:
                    break;

                case Phase.ChasingTarget:
                    m_elapsedChasingTime += Engine.Instance.FixedDeltaTime;
                    // The first search looks for an enemy ahead of the current flight direction;
                    // later searches look for the nearest eligible enemy around the bullet. A null
                    // result leaves the bullet flying on without a target.
                    if (m_changeTarget)
                    {
                        if (m_isFirstChasingTarget)
                        {
                            var angle = CommonMath.ToDegree(m_dir);
                            m_target = TargetFinder.GetEnemyInAngle(m_script.Attacker, angle, 0, 30, 15);
                            m_isFirstChasingTarget = false;
                        }
                        else
                        {
                            m_target = TargetFinder.GetEnemy(m_script.Attacker, m_script.transform.position, 15,
                                m_excludeTargets);
                        }

                        if (m_target != null)
                        {
                            m_excludeTargets.Add(m_target.NetID);
                        }

                        m_changeTarget = false;
                    }

                    m_elpasedMoveTime += Engine.Instance.FixedDeltaTime;
                    deltaDistance = m_chasingSpeed*Engine.Instance.FixedDeltaTime;


                    // The bullet flies on without steering when it has no live target, when it has
                    // reached the hit cap, or after a keep-going first hit.
                    if ((Util.IsNull(m_target) || m_hitCount >= m_maxHitCount) || m_isFirstHit)
                    {
                        ProcessMove(deltaDistance);
                    }
                    else
                    {
                        ProcessChaseTarget(deltaDistance);
                    }

                    m_elapsedDistance += deltaDistance;

                    // Distance is still counted here, so a non-boomerang bullet can end on
                    // whichever limit it reaches first: m_maxDistance or m_chasingTime.
                    if (m_elapsedDistance > m_maxDistance || m_elapsedChasingTime > m_chasingTime)
                    {
                        if (m_isBoomerang)
                            m_phase = Phase.Back;
                        else
                            DestroyBullet();
                    }

                    break;

                case Phase.Back:
                    m_elapsedBackTime += Engine.Instance.FixedDeltaTime;
                    // The return speed starts at zero and grows with acceleration2. For example,
                    // acceleration2 20 gives a speed of 10 after 0.5 s.
                    float backSpeed = m_acceleration2*m_elapsedBackTime;
                    float backDeltaDistance = backSpeed*Engine.Instance.FixedDeltaTime;

                    Vector3 curPosition = m_script.transform.position;
                    Vector3 attackerPosition = m_script.Attacker.Position;
                    Vector3 towardDir = attackerPosition - curPosition;
                    towardDir.Normalize();

                    var nextPosition = curPosition + towardDir*backDeltaDistance;
                    m_script.transform.position = nextPosition;

                    // The bullet is destroyed when it lands within 0.1 units of the attacker, or
                    // when the step carried it past the attacker. A negative dot product between
                    // its offsets from the attacker before and after the move means it crossed to
                    // the other side.
                    Vector3 beforeDir = curPosition - attackerPosition;
                    Vector3 afterDir = nextPosition - attackerPosition;

                    if (afterDir.sqrMagnitude < 0.01f)
                    {
                        DestroyBullet();
                    }
                    else if (Vector3.Dot(beforeDir, afterDir) < 0f)
                    {
                        DestroyBullet();
                    }

                    break;
            }
        }

        /// <summary>
        /// The destroy effect is spawned only if a bullet effect exists, at that effect's last
        /// world pose. It is detached from the bullet so it outlives it. Then the owning script is
        /// told the deal ended and the object is removed.
        /// </summary>
        void DestroyBullet()
        {
            if (m_bulletEffectHandle != null)
            {
                if (m_bulletDestroyEffect != null)
                {
                    var effectInfo = new EffectAttachInfo(m_bulletDestroyEffect);
                    effectInfo.SetWorldCoordTransform(m_bulletEffectHandle.Position, m_bulletEffectHandle.Rotation);
                    effectInfo.Dettach = true;
                    m_script.Attacker.AttachEffect(effectInfo);
                }

                m_bulletEffectHandle.Destroy(false);
                m_bulletEffectHandle = null;
            }

            m_script.FireDestroyDeal();
            m_script.DestroyGameObject();
        }

        /// <summary>
        /// A dead target, or one already reached within 0.1 units, flags a retarget and skips the
        /// move for this step. The next ChasingTarget step searches again, excluding targets
        /// already used.
        /// </summary>
        void ProcessChaseTarget(float deltaDistance)
        {
            m_speed = m_chasingSpeed;

            if (m_target.IsDead)
            {
                m_changeTarget = true;
                return;
            }

            m_dir = m_target.Position - m_script.transform.position;
            if (m_dir.sqrMagnitude < 0.01f)
            {
                m_changeTarget = true;
                return;
            }
            m_dir.Normalize();
            ProcessPosition(deltaDistance);
        }

        /// <summary>
        /// A non-zero rotate speed bends the path each step by rotateSpeed times the step time, so
        /// the bullet flies in an arc.
        /// </summary>
        void ProcessMove(float deltaDistance)
        {
            if (m_rotateSpeed != 0)
            {
                CommonMath.Rotate(ref m_dir, m_rotateSpeed * Engine.Instance.FixedDeltaTime);
                m_dir.Normalize();
            }
            ProcessPosition(deltaDistance);
        }

        /// <summary>
        /// Only the horizontal part comes from m_dir; the y of the step is always replaced by the
        /// vertical speed, and the bullet is turned to face the combined step.
        /// </summary>
        void ProcessPosition(float deltaDistance)
        {
            var deltaVector     = m_dir * deltaDistance;
            deltaVector.y       = m_verticalSpeed * Engine.Instance.FixedDeltaTime;
            m_script.transform.position += deltaVector;
            m_script.transform.rotation = Quaternion.LookRotation(deltaVector);
        }

        #region [ IDeal Impl ]

        /// <summary>
        /// Hitting the current chase target makes the next chasing step pick another one. A
        /// single-hit bullet is destroyed on its first hit. A multi-hit bullet counts only the hits
        /// that land after chaseTargetAfter; once the count reaches m_maxHitCount, CanHit refuses
        /// further hits and the chase stops steering.
        /// </summary>
        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            if (m_target != null && m_target.NetID == target.NetID)
            {
                m_changeTarget = true;
            }
            if (m_firstHitKeepGoing)
            {
                m_isFirstHit = true;
            }
            dealResultOnHit = null;

            m_multiHitManager.OnHit(target);

            if (!m_multiHit)
            {
                DestroyBullet();
            }
            else
            {
                if (m_elpasedTime > m_chaseTargetAfter)
                {
                    m_hitCount += 1;
                }
            }
        }

        /// <summary>
        /// An avoided hit is registered with the multi-hit manager like a real hit, so the same
        /// target cannot be tried again before the interval.
        /// </summary>
        public void OnAvoid(CreatureScript target)
        {
            m_multiHitManager.OnHit(target);
        }

        /// <summary>
        /// Only multi-hit bullets may keep hitting a creature they stay overlapping.
        /// </summary>
        public bool CanHitOnTriggerStay
        {
            get { return m_multiHit; }
        }

        public bool CanHit(CreatureScript target)
        {
            if (m_hitCount >= m_maxHitCount)
                return false;
            return m_multiHitManager.CanHit(target);
        }

        /// <summary>
        /// Long returns true and Short returns false; any other range type counts as long range.
        /// </summary>
        public bool IsLongRange
        {
            get
            {
                if (m_script.m_rangeType == RangeType.Long)
                {
                    return true;
                }

                if (m_script.m_rangeType == RangeType.Short)
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanDamage()
        {
            return true;
        }

        public void Update()
        {
        }

        /// <summary>
        /// Undoes ModifyDealSize with the stored amount, so the collider goes back to its radius
        /// from before the bullet was built.
        /// </summary>
        public void OnDestroy()
        {
            var shpereCollider = m_script.gameObject.GetComponent<SphereCollider>();
            if (shpereCollider != null)
            {
                shpereCollider.radius -= m_additionalDealSize;
            }
        }
        #endregion
    }
}
