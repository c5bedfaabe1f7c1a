/*
 * Creature state for a guarded block. Start turns to the stored rotation, plays the blocked
 * animation and sends a BlockedPacket with net id, position and rotation. The state finishes when
 * the animation ends.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class BlockedState : ICreatureState
    {
        public BlockedState(CreatureScript creature, float rotationY)
        {
            m_creature = creature;
            m_rotationY = rotationY;
        }

        // ICreatureState
        public CreatureStateType Type
        {
            get { return CreatureStateType.Blocked; }
        }

        public int Priority
        {
            get { return 10; }
        }
        public bool Finished
        {
            get { return m_creature.IsAnimationOver; }
        }
        public void Start()
        {
            m_creature.RotationY = m_rotationY;
            m_creature.PlayAnimation("blocked", true, 0.0f, true, 0.0f, false);
            // Sent after the rotation is applied, so the packet carries the new facing.
            SendPacket();
        }
        private void SendPacket()
        {
            var packet = new BlockedPacket(m_creature.NetID,
                                           m_creature.Position,
                                           m_creature.RotationY);
            m_creature.SendPacket(packet);
        }
        public void Update()
        {
            // Animation speed follows the EtcSpeed stat every frame; End restores it to 1.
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

        // member
        readonly CreatureScript m_creature;
        readonly float m_rotationY;
    }
}
