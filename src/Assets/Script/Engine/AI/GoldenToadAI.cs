/*
 * Runs a timed phase machine that waits, flees its master by jumping, and then removes the
 * creature. UpdateInherit does nothing while there is no master, and it advances one shared timer
 * that each phase transition zeroes. The order is Initial, then Wait, Escape, Expired and
 * Finished, and Finished has no handler. OnDamaged cuts the wait short and restarts the escape
 * timer on every hit, so a creature that keeps being hit keeps fleeing.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// 기다렸다가 도망가고, 시간이 지나면 사라지는 AI
    /// </summary>
    public class GoldenToadAI : AbstractAI
    {
        private enum Phase
        {
            // 초기
            Initial,
            // 지금 탈출할 것이냐?
            Wait,
            // 도망쳐!
            Escape,
            // 시간 지나서 안보이는 거리로 이동한 경우
            Expired,
            // 없어짐
            Finished,
        }

        /// <summary>
        /// Seconds spent in Wait before fleeing on its own.
        /// </summary>
        private const float WaitTime = 5f;
        /// <summary>
        /// Seconds without a restart after which Escape ends; OnDamaged zeroes the timer each time,
        /// so this counts from the last hit.
        /// </summary>
        private const float EscapeTime = 10f;

        private Phase m_phase;
        private float m_elpasedTime;

        public GoldenToadAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, false, default(float?), false, true)
        {
            m_phase = Phase.Initial;
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            if (Master == null)
            {
                return;
            }

            m_elpasedTime += elapsedTime;
            switch (m_phase)
            {
                case Phase.Initial:
                    ProcessInitial();
                    break;
                case Phase.Wait:
                    ProcessWait();
                    break;
                case Phase.Escape:
                    ProcessEscape();
                    break;
                case Phase.Expired:
                    ProcessExpired();
                    break;
            }
        }

        /// <summary>
        /// Runs once. The phase moves to Wait on the first update whether or not the opening jump
        /// fires; the jump needs the Stand state.
        /// </summary>
        private void ProcessInitial()
        {
            m_phase = Phase.Wait;
            if (m_creature.CurrentStateType == CreatureStateType.Stand)
            {
                m_creature.Jump(false);
            }
        }

        private void ProcessWait()
        {
            //1. 가만히 있다가, 시간이 지나거나 맞으면 도망간다.
            if (m_elpasedTime > WaitTime)
            {
                m_phase = Phase.Escape;
                m_elpasedTime = 0f;
            }
        }

        private void ProcessEscape()
        {
            // 2. 도망간다.
            if (m_elpasedTime > EscapeTime)
            {
                m_phase = Phase.Expired;
                m_elpasedTime = 0f;
            }

            if (m_creature.CurrentStateType == CreatureStateType.Stand)
            {
                float deltaAngle = UnityEngine.Random.Range(-30f, 30f);
                // GetRotationY(Master, creature) is the bearing from master to creature. Jumping
                // along it, spread by up to 30 degrees each way, carries the creature away.
                m_creature.InputRotationY = CommonMath.GetRotationY(Master, m_creature) + deltaAngle;
                m_creature.Jump(false);
            }
        }

        private void ProcessExpired()
        {
            // Removal is started once. Finished has no case in the switch, so later updates only
            // advance the timer.
            m_creature.DestroyAfterDisappearEffect();
            m_phase = Phase.Finished;
        }

        /// <summary>
        /// A hit during Wait switches to Escape and then falls into the restart below, so the full
        /// 10 seconds begin at that hit. Always returns false.
        /// </summary>
        public bool OnDamaged(CreatureScript attacker, bool disableCounterAttack)
        {
            // 숨어있었다면 도망치게 한다.
            if (m_phase == Phase.Wait)
            {
                m_phase = Phase.Escape;
            }

            // 도망가는 중에는 시간을 계속 연장해 준다.
            if (m_phase == Phase.Escape)
            {
                m_elpasedTime = 0f;
            }
            return false;
        }
    }
}
