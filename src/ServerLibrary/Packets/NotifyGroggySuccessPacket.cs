/*
 * Carries a single NetID under PacketID.NotifyGroggySuccess; no other data.
 */
namespace ServerLibrary.Packets
{
    public class NotifyGroggySuccessPacket : IPacket
    {
        public NetID NetID;
        public NotifyGroggySuccessPacket(NetID netId)
        {
            this.NetID = netId;
        }

        /// <summary>
        /// PacketFactory needs it; NetID then holds raw value 0.
        /// </summary>
        public NotifyGroggySuccessPacket()
        {
        }

        public PacketID ID { get { return PacketID.NotifyGroggySuccess; } }
    }
}
