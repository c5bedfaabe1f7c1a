/*
 * Runs a wander, flee and dismiss phase machine for a monster-side toad. In Wait it wanders around
 * its start position for 3 seconds, then switches to Escape and jumps away from its master. A
 * second timer counts seconds without damage in both phases. Once it passes 5, the creature is
 * dismissed over 3 seconds and the AI goes inert. OnDamaged resets that timer and sends a waiting
 * toad into Escape, so being hit keeps it alive.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public class GoldenToadMonsterAI : AbstractAI
    {
        private const float Radius = 3f;
        private const float WaitTime = 3f;
        private const float DismissTime = 5f;

        private enum Phase
        {
            Wait,
            Escape,
        }

        private Phase m_phase;
        private readonly Vector3 m_startPosition;
        /// <summary>
        /// Counts only Wait time and is never reset, so Wait is entered at most once.
        /// </summary>
        private float m_elapsedTime;
        /// <summary>
        /// Zeroed by OnDamaged; compared before this frame's time is added, so dismissal fires on
        /// the update after it passes 5 seconds.
        /// </summary>
        private float m_elapsedNoDamagedTime;

        public GoldenToadMonsterAI(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, false, default(float?), false, true)
        {
            m_phase = Phase.Wait;
            m_startPosition = m_creature.StartPosition;
        }

        protected override void UpdateInherit(float elapsedTime)
        {
            // After dismissal every update returns at once, so Dismiss is called only once.
            if (m_dismissed)
            {
                return;
            }

            if (Master == null)
            {
                return;
            }

            // Damage를 받지 못한지 5초 넘으면 소멸 처리
            if (m_elapsedNoDamagedTime > DismissTime)
            {
                // The creature is handed a 3 second dismissal, and m_dismissed stops all further
                // processing.
                m_creature.Dismiss(3f);
                m_dismissed = true;

                return;
            }
            
            switch (m_phase)
            {
                case Phase.Wait:
                    m_elapsedTime += elapsedTime;
                    m_elapsedNoDamagedTime += elapsedTime;
                    ProcessWait();
                    break;
                case Phase.Escape:
                    m_elapsedNoDamagedTime += elapsedTime;
                    ProcessEscape();
                    break;
            }
        }

        private void ProcessWait()
        {
            if (m_elapsedTime > WaitTime)
            {
                m_phase = Phase.Escape;
                return;
            }

            // A new wander order is given only once the creature is standing and its animation has
            // finished, so orders do not pile up mid-move.
            if (m_creature.CurrentStateType == CreatureStateType.Stand && m_creature.IsAnimationOver)
            {
                // Random point within 3 units of the start, on the XZ plane, corrected by
                // GetValidPosition.
                Vector2 v = UnityEngine.Random.insideUnitCircle * 3f;
                Vector3 position = m_startPosition + new Vector3(v.x, 0, v.y);
                Vector3 desiredPosition = m_creature.GetValidPosition(position);
                // A point under 2 units away is not walked to; the creature jumps instead. Farther
                // points are reached by walking.
                if ((desiredPosition - m_creature.Position).magnitude < 2f)
                {
                    m_creature.Jump(true);
                }
                else
                {
                    m_creature.MoveToPosition(desiredPosition, false);
                }
            }
        }

        private void ProcessEscape()
        {
            if (m_creature.CurrentStateType == CreatureStateType.Stand)
            {
                float deltaAngle = UnityEngine.Random.Range(-30f, 30f);
                // Bearing from master to creature plus up to 30 degrees each way, so each jump
                // carries the toad away from its master.
                m_creature.InputRotationY = CommonMath.GetRotationY(Master, m_creature) + deltaAngle;
                m_creature.Jump(true);
            }
        }

        /// <summary>
        /// Walks rather than jumps, in a direction away from the master spread by up to 30 degrees,
        /// and only from the Stand state.
        /// </summary>
        private void ProcessGroggy()
        {
            if (m_creature.CurrentStateType == CreatureStateType.Stand)
            {
                float deltaAngle = UnityEngine.Random.Range(-30f, 30f);
                float newRotationY = CommonMath.GetRotationY(Master, m_creature) + deltaAngle;
                Vector2 direction = CommonMath.RotateToVec2(newRotationY);
                m_creature.MoveDirection(direction, false);
            }
        }

        /// <summary>
        /// Any hit resets the no-damage timer. A hit during Wait also starts the escape early.
        /// Always returns false.
        /// </summary>
        public override bool OnDamaged(CreatureScript attacker, int damage, bool disableCounterAttack)
        {
            if (m_phase == Phase.Wait)
            {
                m_phase = Phase.Escape;
            }

            m_elapsedNoDamagedTime = 0f;

            return false;
        }
        
    }
}
