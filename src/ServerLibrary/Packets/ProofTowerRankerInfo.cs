/*
 * Proof tower ranker row: user, rank, score, names, class and level.
 */
namespace ServerLibrary.Packets
{
	public struct ProofTowerRankerInfo
	{
		public UserID UserId;
		public int Ranking;
		public long RankScore;
		public string Name;
		public string CreatureName;
		public ClassID ClassID;
		public Level Level;
	}
}
