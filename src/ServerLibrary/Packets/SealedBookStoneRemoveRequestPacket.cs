
/*
 * Internal request with a target book ID and a byte array of positions, which stays null until
 * assigned.
 */
namespace ServerLibrary.Packets
{
	class SealedBookStoneRemoveRequestPacket : AbstractRequestPacket, IPacket
    {
        public int TargetBookID;
        public byte[] RemovePoss;

        public SealedBookStoneRemoveRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SealedBookStoneRemoveRequest; }
        }
    }
}
