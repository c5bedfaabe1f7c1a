/*
 * One elite raid ranking row: IDs, class, level, both names, ranking, score and win count.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct EliteRaidRankerInfo
	{
		public UserID UserID;
		public ClassID ClassID;
		public Level Level;
		public String UserName;
		public String CreatureName;
		public int Ranking;
		public long RankScore;
		public int WinCount;
	}
}
