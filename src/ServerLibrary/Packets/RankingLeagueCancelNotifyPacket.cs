/*
 * Field-less notification; PacketID.RankingLeagueCancelNotify is its entire content.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueCancelNotifyPacket : IPacket
    {
        public RankingLeagueCancelNotifyPacket()
        {
        }

        public PacketID ID { get { return PacketID.RankingLeagueCancelNotify; } }
    }
}
