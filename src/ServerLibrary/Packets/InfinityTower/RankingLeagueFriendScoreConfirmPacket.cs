/*
 * Reply packet with a success flag and an array of friend ranker entries.
 */
namespace ServerLibrary.Packets.InfinityTower
{
    public class RankingLeagueFriendScoreConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public AsyncRankerInfo[] FriendRankerInfos;

        public RankingLeagueFriendScoreConfirmPacket() { }

        public PacketID ID { get { return PacketID.RankingLeagueFriendScoreConfirm; } }
        public bool IsSuccess { get { return Success; } }
        /// <summary>
        /// Always -1, since success here is a plain flag with no result code.
        /// </summary>
        public int MessageIndex { get { return -1; } }
    }
}
