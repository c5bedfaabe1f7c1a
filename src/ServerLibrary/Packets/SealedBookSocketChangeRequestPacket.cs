
/*
 * Request naming a target book ID and a byte position, both assigned after the empty constructor.
 */
namespace ServerLibrary.Packets
{
    public class SealedBookSocketChangeRequestPacket : AbstractRequestPacket, IPacket
    {
        public int TargetBookID;
        public byte TargetPos;

        public SealedBookSocketChangeRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SealedBookSocketChangeRequest; }
        }
    }
}
