/*
 * Pairs a NetID with a TargetNetID under PacketID.NotifyTargetChange.
 */
namespace ServerLibrary.Packets
{
    public class NotifyTargetChangePacket : IPacket
    {
        public NetID NetID;
        public NetID TargetNetID;

        public NotifyTargetChangePacket(NetID netID, NetID targetNetID)
        {
            this.NetID = netID;
            this.TargetNetID = targetNetID;
        }

        /// <summary>
        /// Both ids default to raw value 0 here, which is not NetID.Invalid.
        /// </summary>
        public NotifyTargetChangePacket()
        {
        }

        public PacketID ID { get { return PacketID.NotifyTargetChange; } }
    }
}
