/*
 * Plays guard_defeat facing the given angle, sends a DealResultPacket with DefeatType.GuardDefeat
 * and no groggy time, and stays until the animation is over; Update keeps the animation speed on
 * EtcSpeed and End resets it.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class GuardDefeatState : ICreatureState
    {
        private readonly CreatureScript m_creature;

        private readonly float m_rotationY;
        private readonly bool m_isLongRange;

        public GuardDefeatState(CreatureScript creature, float rotationY, bool isLongRange)
        {
            m_creature = creature;
            m_rotationY = rotationY;
            m_isLongRange = isLongRange;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.GuardDefeat; }
        }

        public void Update()
        {
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;
        }

        public int Priority
        {
            get { return 13; }
        }

        public bool Finished
        {
            // Reads the animation directly, so the state counts as finished as soon as
            // guard_defeat is over.
            get { return m_creature.IsAnimationOver; }
        }

        public void Start()
        {
            m_creature.RotationY = m_rotationY;
            m_creature.PlayAnimation("guard_defeat");

            SendPacket();
        }

        private void SendPacket()
        {
            var dealResult = new DealResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY,
                DefeatType.GuardDefeat, GroggyType.None, m_isLongRange, 0, false);

            m_creature.SendPacket(dealResult);
        }

        public void End()
        {
            m_creature.AnimationSpeed = 1;
        }

        public bool CanWarp
        {
            get { return false; }
        }
    }
}
