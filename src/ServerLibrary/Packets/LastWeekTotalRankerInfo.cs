/*
 * Last week's overall ranker row: identity, rank and score, stage, sbyte tower level, play time,
 * int level, cheer count, names and guild name.
 */
namespace ServerLibrary.Packets
{
    public struct LastWeekTotalRankerInfo
    {
        public UserID UserID;
        public ClassID ClassID;
        public int Ranking;
        public long RankScore;
        public int Stage;
        public sbyte InfinityTowerLevel;
        public int PlayTime;
        public int Level;
        public int CheerCount;
        public string UserName;
        public string CreatureName;

        public string GuildName;
    }
}
