/*
 * Ranking battle outcome: rank and score, win and loss counts, streak, an AsyncRankerInfo array,
 * honor points, rest seconds and league class.
 */
namespace ServerLibrary.Packets
{
	public struct RankingBattleResult
    {
        public int Ranking;
        public long RankScore;
        public int WinCount;
        public int LoseCount;
        public int Successive_win;
        public AsyncRankerInfo[] AsyncRankerInfo;
        public int HonorPoint;
        public int RewardHonorPoint;
        public int RestSeconds;
        public int CurrentLeagueClass;
    }
}
