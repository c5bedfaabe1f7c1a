/*
 * Carries a single NetID under PacketID.NotifyGroggyFail.
 */
namespace ServerLibrary.Packets
{
    public class NotifyGroggyFailPacket : IPacket
    {
        public NetID NetID;
        public NotifyGroggyFailPacket(NetID netId)
        {
            this.NetID = netId;
        }

        /// <summary>
        /// Needed by PacketFactory; NetID stays at raw value 0.
        /// </summary>
        public NotifyGroggyFailPacket()
        {
        }

        public PacketID ID { get { return PacketID.NotifyGroggyFail; } }
    }
}
