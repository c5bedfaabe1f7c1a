/*
 * Plays a single "threaten" clip and sends a ThreatenPacket when started. The state finishes once
 * the creature's animation is over. While active, animation speed follows the creature's EtcSpeed
 * stat, and End resets it to 1.
 */
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using Assets.Script.Engine;

namespace CreatureStates
{
    public class ThreatenState : ICreatureState
    {
        private CreatureScript m_creature;

        public ThreatenState(CreatureScript creature)
        {
            m_creature = creature;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Threaten; }
        }

        public int Priority
        {
            get { return (int)StatePriority.Threaten; }
        }

        public bool Finished
        {
            // There is no flag of its own here. Each query reads the creature's IsAnimationOver
            // directly.
            get { return m_creature.IsAnimationOver; }
        }

        public void Start()
        {
            PlayAnimation();

            SendPacket();
        }

        private void PlayAnimation()
        {
            m_creature.PlayAnimation("threaten", true);
        }

        private void SendPacket()
        {
            ThreatenPacket packet = new ThreatenPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, 0);
            m_creature.SendPacket(packet);
        }

        public void Update()
        {
            // Refreshed every frame, so stat changes during the clip take effect at once.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1.0f;
        }

        public bool CanWarp
        {
            get { return false; }
        }
    }
}
