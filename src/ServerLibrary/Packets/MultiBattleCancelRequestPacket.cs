/*
 * Field-less request packet identified solely by PacketID.MultiBattleCancelRequest.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleCancelRequestPacket : AbstractRequestPacket, IPacket
    {
        public MultiBattleCancelRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleCancelRequest; } }
    }
}
