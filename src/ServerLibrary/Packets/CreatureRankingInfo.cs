/*
 * Pairs each mode's ranking with that mode's total user count, for PVP, infinity tower, defence
 * mode and free-for-all, plus one league class.
 */
namespace ServerLibrary.Packets
{
	public struct CreatureRankingInfo
	{
		public int LeagueClass;
		public int PVPRanking;
		public int PVPTotalUser;
		public int InfinityTowerRanking;
		public int InfinityTowerTotalUser;
		public int DefenceModeRanking;
		public int DefenceModeTotalUser;
		public int FreeForAllRanking;
		public int FreeForAllTotalUser;
	}
}
