/*
 * Reports a missed attack: the entity's network ID and the attacker's network ID, set directly or
 * through the two-argument constructor.
 */
namespace ServerLibrary.Packets
{
    public class AttackMissPacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;

        public AttackMissPacket()
        {
        }

        public AttackMissPacket(NetID netID, NetID attackerNetID)
        {
            NetID = netID;
            AttackerNetID = attackerNetID;
        }

        public PacketID ID
        {
            get { return PacketID.AttackMiss; }
        }
    }
}
