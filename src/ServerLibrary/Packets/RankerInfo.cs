/*
 * Ranker row: user, rank, score, play time, stage count, sbyte tower level, names, class and
 * level.
 */
namespace ServerLibrary.Packets
{
	public struct RankerInfo
    {
        public UserID UserID;
        public int Ranking;
        public long RankScore;
        public int PlayTime;
        public int StageCount;
        public sbyte InfinityTowerLevel;
        public string Name;
        public string CreatureName;
        public ClassID ClassID;
        public Level Level;
    }
}
