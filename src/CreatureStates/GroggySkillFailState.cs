/*
 * Plays groggy_skill_fail once and sends a GroggySkillFailPacket on Start, then finishes when the
 * animation is over; End only resets the animation speed.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class GroggySkillFailState : ICreatureState
    {
        private readonly CreatureScript m_creature;

        public GroggySkillFailState(CreatureScript creature)
        {
            m_creature = creature;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.GroggySkillFail; }
        }

        /// <summary>
        /// Finishes as soon as the animation is over; unlike the other groggy states, it does not
        /// adjust AnimationSpeed.
        /// </summary>
        public void Update()
        {
            if (m_creature.IsAnimationOver)
            {
                Finished = true;
            }
        }

        public int Priority
        {
            get { return 9; }
        }

        public bool Finished { get; private set; }

        public void Start()
        {
            PlayAnimation();

            SendPacket();
        }

        private void SendPacket()
        {
            var groggySkillFailPacket = new GroggySkillFailPacket(m_creature.NetID, m_creature.Position,
                m_creature.RotationY);
            m_creature.SendPacket(groggySkillFailPacket);
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1;
        }

        private void PlayAnimation()
        {
            m_creature.PlayAnimation("groggy_skill_fail");
        }

        public bool CanWarp
        {
            get { return false; }
        }
    }
}
