/*
 * Field-less request packet identified only by PacketID.ReadyToStartRequest.
 */
namespace ServerLibrary.Packets
{
    public class ReadyToStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public ReadyToStartRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.ReadyToStartRequest; } }
    }
}
