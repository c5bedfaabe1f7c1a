/*
 * Reply packet with a success flag and an array of RankerDefenceModeInfo entries.
 */
namespace ServerLibrary.Packets
{
    public class RankingDefenceModeFriendScoreConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public RankerDefenceModeInfo[] RankerDefenceModeInfo;

        public RankingDefenceModeFriendScoreConfirmPacket() { }

        public PacketID ID { get { return PacketID.RankingDefenceModeFriendScoreConfirm; } }
        public bool IsSuccess { get { return Success; } }
        /// <summary>
        /// Always -1; success is carried only by the Success flag.
        /// </summary>
        public int MessageIndex { get { return -1; } }
    }
}
