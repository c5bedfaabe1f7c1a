/*
 * Plain field container for league class, ranking, score, two AsyncRankerInfo arrays, and win,
 * loss and user counts; it has no constructor or methods, so every field starts at its default.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueInfo
    {
        public int LeagueClass;
        public int PreLeagueClass;
        public int Ranking;
        public long RankScore;
        public bool IsReward; // 리그 보상을 받았는가
        public AsyncRankerInfo[] LeagueRankerInfos;
        public AsyncRankerInfo[] BestRankerInfos;
        public int BestSuccessiveWin; // 최고 연승
        public int SuccessiveWin; // 연승
        public int TotalWin;
        public int TotalLose;
        public int TotalUser;

        public int RankTotalUser;
        public int TotalRanking;

        public bool LeagueChangeNotice;

        public int PrePlayCount;
    }
}
