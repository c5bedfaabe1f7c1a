/*
 * Chases the player and fills attack cooldowns with retreating, staring and threatening. The
 * player is preferred as target, and all the extra behaviour applies only when the target is a
 * player, who is faced every frame. Other targets go straight to the helper. Cooling runs a small
 * machine that retreats, then either threatens or stares. Approaching threatens after a
 * per-instance time limit. Each branch clears the other branch's timers, so leaving a state
 * restarts it from the beginning.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// 쫒아가게 만드는 AI
    /// </summary>
    public class MonsterAI2 : MonsterAI
    {
        private const float ApproachTargetStopDistance = 5f;
        private const float MoveToTargetWhenCoolingDistanceOver = 5f;
        private const float RetreatDistanceUnder = 3f;
        /// <summary>
        /// Chance in percent, rolled at each approach threat, of resetting the helper's attack
        /// check time to 1.
        /// </summary>
        private const int SetCoolingStateAfterApproachTargetPercent = 10;
        /// <summary>
        /// Chance in percent, rolled every frame the target is attackable, of resetting the
        /// helper's attack check time to 1.
        /// </summary>
        private const int AttackCancelWhenAttackablePercent = 60;
        /// <summary>
        /// Chance in percent that a finished retreat is followed by a threat rather than staring.
        /// </summary>
        private const int ThreatenAfterRetreatPercent = 50;

        private enum CoolingState
        {
            None, Retreat, StaringTarget, Threaten,
        }

        private CoolingState m_coolingState;
        /// <summary>
        /// The three time limits are rolled once per instance, so each monster keeps its own
        /// rhythm.
        /// </summary>
        private readonly float m_maxStaringTargetTime = UnityEngine.Random.Range(0.5f, 1f);
        private readonly float m_maxRetreatTime = UnityEngine.Random.Range(0.7f, 1.2f);
        private readonly float m_maxApproachTime = UnityEngine.Random.Range(2f, 6f);
        private float m_coolingElapsedTime;
        private float m_approachElapsedTime;

        public MonsterAI2(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, null, true)
        {
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            var target = FindTargetPlayerFirst();
            var state = m_helper.GetState(target);
            // Only a player target gets the extra cooling and approach logic; a null target counts
            // as not a player.
            var targetIsPlayer = !Util.IsNull(target) && (target.CreatureType == CreatureType.Player);
            
            if (targetIsPlayer)
            {
                var rotationY = CommonMath.GetRotationY(m_creature, target);
                m_creature.InputRotationY = rotationY;
                switch (state)
                {
                    case AIHelper.State.Cooling:
                        ProcessCooling(target, elapsedTime);
                        // Leaving approach zeroes its timer, so a later approach needs the full
                        // time again before threatening.
                        m_approachElapsedTime = 0f;
                        break;
                    case AIHelper.State.TooFarToAttack:
                        ProcessApproachTarget(target, state, elapsedTime);
                        m_coolingElapsedTime = 0f;
                        m_coolingState = CoolingState.None;
                        break;
                    case AIHelper.State.Attackable:
                        // 공격 가능한 범위에서는 일정 확률로 공격 체크 시간을 다시 설정
                        int random = UnityEngine.Random.Range(0, 100);
                        // Rolled on every attackable frame, so over several frames the reset is
                        // very likely to happen at least once.
                        if (random < AttackCancelWhenAttackablePercent)
                        {
                            m_helper.SetInitAttackCheckTime(1f);
                        }
                        ProcessEtc(target, state);       
                        break;
                    
                    default:
                        ProcessEtc(target, state);
                        break;
                }

            }
            else
            {
                ProcessEtc(target, state);
            }
        }

        private void ProcessApproachTarget(ITarget targetCreature, AIHelper.State state, float elapsedTime)
        {
            m_approachElapsedTime += elapsedTime;

            // ...다가가서 위협을 줌
            var distance = CommonMath.GetDistance(m_creature, targetCreature);
            // A threat needs both the approach time limit, 2 to 6 seconds, and a distance under 5.
            // Beyond 5 the helper keeps closing in, and the timer keeps running.
            if (m_approachElapsedTime > m_maxApproachTime && distance < ApproachTargetStopDistance)
            {
                m_approachElapsedTime = 0f;
                m_creature.Threaten();

                // 일정 확률로 공격 체크 시간을 다시 설정
                int random = UnityEngine.Random.Range(0, 100);
                if (random < SetCoolingStateAfterApproachTargetPercent)
                {
                    m_helper.SetInitAttackCheckTime(1f);
                }
            }
            else
            {
                m_helper.Process(targetCreature, state);
            }
        }

        /// <summary>
        /// The default path clears both timers and the cooling state, so the next cooldown starts
        /// again from a retreat.
        /// </summary>
        private void ProcessEtc(ITarget target, AIHelper.State state)
        {
            m_coolingElapsedTime = 0f;
            m_approachElapsedTime = 0f;
            m_helper.Process(target, state);
            m_coolingState = CoolingState.None;
        }

        /// <summary>
        /// Cooling sequence: the first frame retreats. After the retreat time, 0.7 to 1.2 seconds,
        /// the monster either threatens or stares. A threat is followed by another retreat on the
        /// next frame. Staring ends in a retreat only once the stare time, 0.5 to 1 second, has
        /// passed and the target is within 3. Otherwise the monster keeps staring. A target farther
        /// than 5 is run at instead, and the sequence holds its state.
        /// </summary>
        private void ProcessCooling(ITarget targetCreature, float elapsedTime)
        {
            var distance = CommonMath.GetDistance(m_creature, targetCreature);

            // ...너무 멀리있다면 다가옴
            if (distance > MoveToTargetWhenCoolingDistanceOver)
            {
                m_creature.MoveToPosition(targetCreature.Position, true);
                return;
            }

            switch (m_coolingState)
            {
                // Cooling begins at None and falls to the default case, so every cooldown opens
                // with a retreat.
                case CoolingState.Retreat:
                {
                    m_coolingElapsedTime += elapsedTime;
                    if (m_coolingElapsedTime > m_maxRetreatTime)
                    {
                        StareOrThreaten(targetCreature);
                        m_coolingElapsedTime = 0f;
                    }
                }
                    break;
                case CoolingState.StaringTarget:
                {
                    m_coolingElapsedTime += elapsedTime;
                    if (m_coolingElapsedTime > m_maxStaringTargetTime && distance < RetreatDistanceUnder)
                    {
                        Retreat(targetCreature);
                        m_coolingElapsedTime = 0f;
                    }
                    else
                    {
                        m_helper.StandLookingAtTarget(targetCreature);
                    }
                }
                    break;
                case CoolingState.Threaten:
                    Retreat(targetCreature);
                    break;
                default:
                    Retreat(targetCreature);
                    break;
            }
        }

        /// <summary>
        /// Even odds of threatening or staring after a retreat. The state is set so the next
        /// cooling frame knows which branch it is in.
        /// </summary>
        private void StareOrThreaten(ITarget target)
        {
            int random = UnityEngine.Random.Range(0, 100);
            if (random < ThreatenAfterRetreatPercent)
            {
                m_creature.Threaten();
                m_coolingState = CoolingState.Threaten;
            }
            else
            {
                m_helper.StandLookingAtTarget(target);
                m_coolingState = CoolingState.StaringTarget;
            }
        }

        /// <summary>
        /// The monster faces the target, so Retreat(0) backs it away while still facing it.
        /// </summary>
        private void Retreat(ITarget target)
        {
            m_creature.InputRotationY = CommonMath.GetRotationY(m_creature, target);
            m_creature.Retreat(0);
            m_coolingState = CoolingState.Retreat;
        }
    }
}
