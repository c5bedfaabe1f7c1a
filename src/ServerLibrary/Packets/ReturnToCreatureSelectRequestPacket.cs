/*
 * Declares no fields of its own; only its ID, PacketID.ReturnToCreatureSelectRequest,
 * distinguishes it.
 */
namespace ServerLibrary.Packets
{
    public class ReturnToCreatureSelectRequestPacket : AbstractRequestPacket, IPacket
    {
        public ReturnToCreatureSelectRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ReturnToCreatureSelectRequest; }
        }
    }
}
