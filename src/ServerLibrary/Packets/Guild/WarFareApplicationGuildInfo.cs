/*
 * Applicant guild row with the same fields, in the same order, as GuildWarfareRankingInfo, but
 * declared as its own type.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct WarFareApplicationGuildInfo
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
