/*
 * Field-less packet; PacketID.MultiBattlePing is the whole message.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattlePingPacket : IPacket
    {
        public MultiBattlePingPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattlePing; } }
    }
}
