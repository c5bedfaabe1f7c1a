/*
 * Defence-mode ranker row: user, rank, play time, byte stone HP, map grade, score, names, class
 * and level.
 */
namespace ServerLibrary.Packets
{
    public struct RankerDefenceModeInfo
    {
		public UserID UserId;
		public int Ranking;
		public int PlayTime;
		public byte StoneHP;
		public int MapGrade;
		public long RankScore;
        public string Name;
        public string CreatureName;
        public ClassID ClassID;
        public Level Level;
    }
}
