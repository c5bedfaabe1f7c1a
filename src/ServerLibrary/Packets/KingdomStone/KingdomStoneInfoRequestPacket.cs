/*
 * Request with no fields of its own; only its packet ID asks for kingdom stone info.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets.KingdomStone
{
    public class KingdomStoneInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID
        {
            get { return PacketID.KingdomStoneInfoRequest; }
        }
    }
}
