/*
 * Runs a creature's jump as a state. Start turns falling on when allowed and plays the jump
 * animation, Update watches for the animation's end or a fall, and End turns falling off again.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    /// <summary>
    /// A jump on the spot, done when the jump animation has played out. With enableFall the
    /// creature can jump off a ledge and fall.
    /// </summary>
    public class JumpState : ICreatureState
    {
        private readonly CreatureScript m_creature;
        private readonly bool m_enableFall;
        private bool m_finished;

        public JumpState(CreatureScript creature, bool enableFall)
        {
            m_creature = creature;
            m_enableFall = enableFall;
        }

        public CreatureStateType Type { get { return CreatureStateType.Jump; } }

        public int Priority { get { return (int)StatePriority.Skilling; } }

        public bool Finished { get { return m_finished; } }

        public void Start()
        {
            // Falling is turned on only when this state allows it and the creature can fall at
            // this moment.
            if (m_enableFall && m_creature.CanFall())
                m_creature.SetEnableFalling(true);

            m_creature.PlayAnimation("jump", true);
        }

        public void Update()
        {
            if (m_finished)
                return;

            // The animation ending is checked first, so a fall detected on the same frame is
            // ignored.
            if (m_creature.IsAnimationOver)
            {
                m_finished = true;
            }
            else if (m_enableFall && m_creature.CanFall() && m_creature.CheckFalling())
            {
                m_finished = true;
                // There is no attacker, so NetID.Invalid is passed along with the current position
                // and facing.
                m_creature.Fall(NetID.Invalid, m_creature.Position, m_creature.RotationY);
            }
        }

        public void End()
        {
            if (m_enableFall)
                m_creature.SetEnableFalling(false);
        }

        public bool CanWarp { get { return false; } }
    }
}
