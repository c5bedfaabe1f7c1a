using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using UnityEngine;

namespace CreatureStates
{
    /// <summary>
    /// A jump from where the creature stands to a destination (a jump trigger's landing point).
    /// The creature turns to the destination and moves there in an arc over the length of the
    /// jump animation; it is a kind of jump, so its type is Jump.
    /// </summary>
    public class JumpAcrossState : ICreatureState
    {
        // Top of the arc above the straight line between take-off and landing.
        private const float JumpHeight = 1.5f;

        private readonly CreatureScript m_creature;
        private readonly Vector3 m_destination;
        private Vector3 m_startPosition;
        private float m_jumpTime;
        private float m_elapsedTime;
        private bool m_finished;

        public JumpAcrossState(CreatureScript creature, Vector3 destination)
        {
            m_creature = creature;
            m_destination = destination;
        }

        public CreatureStateType Type { get { return CreatureStateType.Jump; } }

        public int Priority { get { return (int)StatePriority.Skilling; } }

        public bool Finished { get { return m_finished; } }

        public void Start()
        {
            m_startPosition = m_creature.Position;
            m_creature.RotationY = CommonMath.GetRotationY(m_startPosition, m_destination);
            m_creature.PlayAnimation("jump", true);
            m_jumpTime = -1f;
            m_elapsedTime = 0f;
        }

        public void Update()
        {
            if (m_finished)
                return;

            // The animation length is known only once it is loaded; until then the creature waits
            // at the take-off point.
            if (m_jumpTime <= 0f)
            {
                m_jumpTime = m_creature.CurrentAnimationLength;
                if (m_jumpTime <= 0f)
                    return;
            }

            m_elapsedTime += Engine.Engine.Instance.DeltaTime;
            float t = Mathf.Clamp01(m_elapsedTime / m_jumpTime);

            m_creature.Position = Vector3.Lerp(m_startPosition, m_destination, t);
            // A parabola through 0 at both ends with JumpHeight at the middle.
            m_creature.HeightOffset = 4f * JumpHeight * t * (1f - t);

            if (t >= 1f)
                m_finished = true;
        }

        /// <summary>
        /// An interrupted jump leaves the creature on the ground where it was.
        /// </summary>
        public void End()
        {
            m_creature.HeightOffset = 0f;
        }

        public bool CanWarp { get { return false; } }
    }
}
