/*
 * Carries two NetIDs, NetID and AttackerNetID, under PacketID.NotifyGroggyAttackMore.
 */
namespace ServerLibrary.Packets
{
    public class NotifyGroggyAttackMorePacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;

        public NotifyGroggyAttackMorePacket(NetID netID, NetID attackerNetID)
        {
            this.NetID = netID;
            this.AttackerNetID = attackerNetID;
        }

        /// <summary>
        /// Leaves both ids at raw value 0, not NetID.Invalid.
        /// </summary>
        public NotifyGroggyAttackMorePacket()
        {
        }

        public PacketID ID { get { return PacketID.NotifyGroggyAttackMore; } }
    }
}
