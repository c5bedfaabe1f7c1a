/*
 * One free-for-all ranking row: user, ranking, 64-bit score, names, class and level.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct FreeForAllRankerInfo
	{
		public UserID UserId;
		public System.Int32 Ranking;
		public System.Int64 RankScore;
		public System.String Name;
		public System.String CreatureName;
		public ClassID ClassID;
		public Level Level;
	}
}
