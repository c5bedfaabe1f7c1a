/*
 * Field-less request packet identified only by PacketID.RankingLeagueInfoRequest.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public RankingLeagueInfoRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.RankingLeagueInfoRequest; } }
    }
}
