/*
 * Declares no fields; only its ID, PacketID.SecessionRequest, distinguishes it.
 */
namespace ServerLibrary.Packets
{
    public class SecessionRequestPacket : AbstractRequestPacket, IPacket
    {
        public SecessionRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SecessionRequest; }
        }
    }
}
