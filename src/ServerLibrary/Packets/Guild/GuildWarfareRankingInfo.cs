/*
 * Guild warfare ranking row: the fields of GuildRankingInfo plus win, lose and draw counts.
 */
namespace ServerLibrary.Packets.Guild
{
	public struct GuildWarfareRankingInfo
	{
		public GuildID GuildID;
		public string GuildName;
		public GuildEmblemMiniInfo GuildEmblemMiniInfo;
		public GuildLevel GuildLevel;
		public int Ranking;
		public long RankScore;
		public int WinCount;
		public int LoseCount;
		public int DrawCount;
	}
}
