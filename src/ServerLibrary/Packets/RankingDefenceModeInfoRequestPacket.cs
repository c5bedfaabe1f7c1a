/*
 * Field-less request packet identified only by PacketID.RankingDefenceModeInfoRequest.
 */
namespace ServerLibrary.Packets
{
    public class RankingDefenceModeInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public RankingDefenceModeInfoRequestPacket() { }

        public PacketID ID { get { return PacketID.RankingDefenceModeInfoRequest; } }
    }
}
