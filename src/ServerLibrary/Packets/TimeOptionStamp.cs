/*
 * Time option stamp sources, from Item 0 to GuildBuff 4.
 */
namespace ServerLibrary.Packets
{
    public enum TimeOptionStamp
    {
        Item,
        LeagueRanker,
        Event,
        LeagueRanker_Party,
        GuildBuff
    }
}
