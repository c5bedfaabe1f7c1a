
/*
 * Guild ranking row: ID, name, reduced emblem, level, rank position and score.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildRankingInfo
	{
		public GuildID GuildID;
		public string GuildName;
		public GuildEmblemMiniInfo GuildEmblemMiniInfo;
		public GuildLevel GuildLevel;
		public int Ranking;
		public long RankScore;
	}	
}
