/*
 * Per-guild score totals: rank score and buff-zone task score.
 */
namespace ServerLibrary.Packets
{
	public struct GuildScore
    {
        public GuildID GuildID;
        public long RankScore;
        public long BuffZoneTaskScore;
    }
}
