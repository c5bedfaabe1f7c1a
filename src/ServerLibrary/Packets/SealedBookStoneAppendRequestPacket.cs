
/*
 * Internal request naming a target book ID, a byte append position and a StackItemTableID, all set
 * after the empty constructor.
 */
namespace ServerLibrary.Packets
{
	class SealedBookStoneAppendRequestPacket : AbstractRequestPacket, IPacket
    {
        public int TargetBookID;
        public byte AppendPos;
        public StackItemTableID StackItemTableID;

        public SealedBookStoneAppendRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SealedBookStoneAppendRequest; }
        }
    }
}
