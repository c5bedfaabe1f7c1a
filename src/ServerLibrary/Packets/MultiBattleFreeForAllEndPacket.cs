/*
 * Carries a free-for-all result: kill count, max serial kill count, rank score and every player's
 * score. It adds base, bonus and total honor points, plus the total user count and overall
 * ranking.
 */
using ServerLibrary;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public class MultiBattleFreeForAllEndPacket : IPacket
    {
        public MultiBattleResult Result;

        public int KillCount;
        public int MaxSerialKillCount;
        public long RankScore;
        public FreeForAllScore[] AllScores;

        public int BaseHonorPoint;
        public int BonusHonorPoint;
        public int HonorPoint;
        public int TotalUser;
        public int TotalRanking;

        public MultiBattleFreeForAllEndPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MultiBattleFreeForAllEnd; }
        }

        /// <summary>
        /// The name ResultCode for the MultiBattleResult values that some callers use.
        /// </summary>
        public static class ResultCode
        {
            /// <summary>
            /// OK is a compile-time constant, so checking against ResultCode.OK is the same as
            /// checking for MultiBattleResult.Win.
            /// </summary>
            public const MultiBattleResult OK = MultiBattleResult.Win;
        }
    }
}
