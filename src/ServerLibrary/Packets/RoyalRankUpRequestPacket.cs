/*
 * Declares no fields; its ID is PacketID.RoyalRankUpRequest, and it has only an empty constructor.
 */
namespace ServerLibrary.Packets
{
    public class RoyalRankUpRequestPacket : AbstractRequestPacket, IPacket
    {
        public RoyalRankUpRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RoyalRankUpRequest; }
        }
    }
}
