/*
 * Field-less request packet; PacketID.RankingLeagueFriendScoreRequest alone identifies what is
 * asked for.
 */
namespace ServerLibrary.Packets.InfinityTower
{
    public class RankingLeagueFriendScoreRequestPacket : AbstractRequestPacket, IPacket
    {
        public RankingLeagueFriendScoreRequestPacket() { }

        public PacketID ID { get { return PacketID.RankingLeagueFriendScoreRequest; } }
    }
}
