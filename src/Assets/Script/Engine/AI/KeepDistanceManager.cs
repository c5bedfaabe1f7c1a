/*
 * Holds a creature at a band of distance from another creature, passed in as master. It weaves
 * side to side while approaching or backing off. Process is called once per frame with the elapsed
 * time and returns the phase it chose. The band runs from attack range minus 2 up to attack range.
 * Beyond it the creature approaches, inside it the creature runs away, and between the two it
 * stops once it has crossed toward the far side of the band. Phase changes wait out a short
 * reaction delay. ProcessDeltaAngle keeps a weaving offset that Approach and RunAway add to their
 * heading.
 */
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    public class KeepDistanceManager
    {
        //
        // 대상과 일정거리를 유지하도록 한다.
        //
        private const float MaxDeltaAngle = 45f;
        private const float MinDeltaAngle = 20f;

        private readonly CreatureScript m_creature;
        /// <summary>
        /// Optional map centre. Running away circles around it when the straight retreat has no
        /// valid ground, and flees straight away from master when it is null.
        /// </summary>
        private readonly Vector3? m_mapCenter;

        private KeepDistancePhase m_phase;
        /// <summary>
        /// Reaction delay accumulator, reseeded with 0 to 0.4 seconds after each delayed switch, so
        /// the next delay is shortened by a random amount.
        /// </summary>
        private float m_reactionElapsedTime;
        /// <summary>
        /// Current weaving offset in degrees, changed by 100 degrees per second between the right
        /// and left limits.
        /// </summary>
        private float m_deltaAngle;
        private bool m_isRightWave;
        /// <summary>
        /// Weave limits, each rerolled from 20 to 45 degrees when the weave turns toward it; the
        /// left one is stored negative.
        /// </summary>
        private float m_maxDeltaAngleRight;
        private float m_maxDeltaAngleLeft;
        /// <summary>
        /// Time spent dangerously close while running away; a dodge fires once it passes 0.15
        /// seconds.
        /// </summary>
        private float m_avoidReactionElapsedTime;

        private readonly float m_distanceApproach;
        private readonly float m_distanceRunAway;

        public KeepDistanceManager(CreatureScript creature, Vector3? mapCenter)
        {
            m_creature = creature;
            m_mapCenter = mapCenter;
            m_phase = KeepDistancePhase.Stand;
            m_maxDeltaAngleRight = Random.Range(MinDeltaAngle, MaxDeltaAngle);
            m_maxDeltaAngleLeft = -Random.Range(MinDeltaAngle, MaxDeltaAngle);
            
            // With attack range 6, the creature approaches beyond 6, runs away under 4, and holds
            // between the two.
            m_distanceApproach = creature.GetAttack().Range;
            m_distanceRunAway = creature.GetAttack().Range - 2f;
        }

        public KeepDistancePhase Process(CreatureScript master, float elapsedTime)
        {
            var toMaster = CommonMath.GetRotationY(m_creature, master);
            // Only a standing creature is turned toward master; a moving one keeps the heading its
            // move order gave it.
            if (m_creature.CurrentStateType == CreatureStateType.Stand)
            {
                m_creature.Stand(toMaster);
            }

            // ...일정 거리 떨어지기
            float distance = CommonMath.GetDistance(m_creature, master);

            // ...멀면 다가가기
            if (distance > m_distanceApproach)
            {
                if (m_phase == KeepDistancePhase.Approach)
                {
                    Approach(master, elapsedTime);
                }
                else
                {
                    // ...이전 상태와 다르면 반응속도 추가
                    m_reactionElapsedTime += elapsedTime;
                    // Switching into Approach from another phase needs more than 0.5 seconds of
                    // accumulated delay.
                    if (m_reactionElapsedTime > 0.5f)
                    {
                        m_reactionElapsedTime = Random.Range(0f, 0.4f);
                        Approach(master, elapsedTime);
                    }
                }
            }
            // ...가까우면 도망
            else if (distance < m_distanceRunAway)
            {
                // A creature already moving, whether approaching or fleeing, switches to fleeing
                // at once. Only a standing one waits out the 0.2 second reaction delay.
                if (m_phase == KeepDistancePhase.Approach || m_phase == KeepDistancePhase.RunAway)
                {
                    RunAway(master, distance, elapsedTime);
                }
                else
                {
                    // ...이전 상태와 다르면 반응속도 추가
                    m_reactionElapsedTime += elapsedTime;
                    if (m_reactionElapsedTime > 0.2f)
                    {
                        m_reactionElapsedTime = Random.Range(0f, 0.4f);
                        RunAway(master, distance, elapsedTime);
                    }
                }
            }
            // ...현재 주어진 거리 만족하면 멈춤
            else
            {
                // Inside the band the creature stops only after crossing most of it. With range 6,
                // approaching stops under 4.5 and fleeing stops above 5.5. Otherwise the phase
                // stays as it is and no new order is issued.
                switch (m_phase)
                {
                    case KeepDistancePhase.Approach:
                        if (distance < m_distanceRunAway + 0.5f)
                        {
                            DoSomething(toMaster);
                        }
                        break;
                    case KeepDistancePhase.RunAway:
                        if (distance > m_distanceApproach - 0.5f)
                        {
                            DoSomething(toMaster);
                        }
                        break;
                }
            }

            return m_phase;
        }

        /// <summary>
        /// Weaving at 100 degrees per second: from 0 with a right limit of 30, the swing turns back
        /// after 0.3 seconds, then heads for a newly rolled left limit.
        /// </summary>
        private void ProcessDeltaAngle(float elapsedTime)
        {
            if (m_isRightWave)
            {
                m_deltaAngle += elapsedTime * 100f;
                if (m_deltaAngle > m_maxDeltaAngleRight)
                {
                    m_isRightWave = false;
                    m_maxDeltaAngleLeft = -Random.Range(MinDeltaAngle, MaxDeltaAngle);
                }
            }
            else
            {
                m_deltaAngle -= elapsedTime * 100f;
                if (m_deltaAngle < m_maxDeltaAngleLeft)
                {
                    m_isRightWave = true;
                    m_maxDeltaAngleRight = Random.Range(MinDeltaAngle, MaxDeltaAngle);
                }
            }
        }

        /// <summary>
        /// Ends a move. The weave is centred, its direction flipped so the next move starts to the
        /// other side, and the creature stands facing master.
        /// </summary>
        private void DoSomething(float toMaster)
        {
            m_deltaAngle = 0f;
            m_isRightWave = !m_isRightWave;
            m_phase = KeepDistancePhase.Stand;
            m_creature.Stand(toMaster);
        }

        private void RunAway(CreatureScript master, float distance, float elapsedTime)
        {
            ProcessDeltaAngle(elapsedTime);
            m_phase = KeepDistancePhase.RunAway;

            // Bearing from master to this creature, so adding the weave offset gives a heading
            // away from master.
            var myRotationToMaster = CommonMath.GetRotationY(master, m_creature);
            float forwardRotation = myRotationToMaster + m_deltaAngle;
            float moveRotation;
            // Probes the point 3 units ahead; when that probe fails, the weaving heading is
            // replaced.
            if (Util.SamplePosition(m_creature.Position + (CommonMath.RotateToVec3(forwardRotation).normalized * 3f)) == false)
            {
                if (m_mapCenter == null)
                {
                    moveRotation = CommonMath.GetRotationY(master, m_creature);
                }
                else
                {
                    var rotationToMap = CommonMath.GetRotationY(m_mapCenter.Value, m_creature.Position);
                    var rotationToMapMaster = CommonMath.GetRotationY(m_mapCenter.Value, master.Position);

                    // Moves tangentially around the map centre, 90 degrees off the bearing from
                    // the centre. The side is picked by the sign of the angle between master's and
                    // this creature's bearings from the centre.
                    if (Mathf.DeltaAngle(rotationToMapMaster, rotationToMap) > 0f)
                    {
                        moveRotation = rotationToMap + 90f;
                    }
                    else
                    {
                        moveRotation = rotationToMap - 90f;
                    }
                }
            }
            else
            {
                moveRotation = forwardRotation;
            }

            m_creature.MoveDirection(CommonMath.RotateToVec2(moveRotation), true);
            
            // 회피 추가
            if (distance < m_distanceRunAway - 1.8f)
            {
                m_avoidReactionElapsedTime += elapsedTime;
                if (m_avoidReactionElapsedTime > 0.15f)
                {
                    m_creature.InputRotationY = moveRotation;
                    m_creature.Skill(m_creature.ButtonMapping.AvoidSkill, CombatButtonType.Guard, -1);
                    m_avoidReactionElapsedTime = 0f;
                }
            }
            else
            {
                m_avoidReactionElapsedTime = 0f;
            }
        }

        /// <summary>
        /// Runs toward master with the weave offset added, so the approach curves from side to
        /// side.
        /// </summary>
        private void Approach(CreatureScript master, float elapsedTime)
        {
            ProcessDeltaAngle(elapsedTime);
            m_phase = KeepDistancePhase.Approach;
            float rotationY = CommonMath.GetRotationY(m_creature, master) + m_deltaAngle;
            m_creature.MoveDirection(CommonMath.RotateToVec2(rotationY), true);
        }
    }
}
