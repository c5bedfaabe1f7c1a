/*
 * One ranked player's ID, class, level, two names, ranking, 64-bit score and league class.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct AsyncRankerInfo
	{
		public UserID UserID;
		public ClassID ClassID;
		public Level Level;
		public String Name;
		public String CreatureName;
		public int Ranking;
		public long RankScore;
		public int LeagueClass;
	}
}
