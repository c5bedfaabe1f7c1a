/*
 * Reply packet with a success flag, strategy and rank figures, stone HP, map grade, a reward flag,
 * ranker entries and a total user count.
 */
namespace ServerLibrary.Packets
{
    public class RankingDefenceModeInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int StrategyPoint;
        /// <summary>
        /// Both bytes here, StrategyRewardCount and StoneHP, hold 0 to 255.
        /// </summary>
        public byte StrategyRewardCount;
        public long RankScore;
        public int Ranking;
        public int PlayTime;
        public byte StoneHP;
        public int MapGrade;
        public bool IsReward;
        public RankerDefenceModeInfo[] RankerInfos;

        public int TotalUserCount;

        public RankingDefenceModeInfoConfirmPacket() { }

        public PacketID ID { get { return PacketID.RankingDefenceModeInfoConfirm; } }

        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
