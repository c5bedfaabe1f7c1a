/*
 * Field-less request packet; PacketID.RankingDefenceModeFriendScoreRequest alone identifies it.
 */
namespace ServerLibrary.Packets
{
    public class RankingDefenceModeFriendScoreRequestPacket : AbstractRequestPacket, IPacket
    {

        public RankingDefenceModeFriendScoreRequestPacket() { }

        public PacketID ID { get { return PacketID.RankingDefenceModeFriendScoreRequest; } }
    }
}
