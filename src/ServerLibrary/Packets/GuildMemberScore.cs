/*
 * Per-member guild battle tally: NetID, kill count and rank score.
 */
namespace ServerLibrary.Packets
{
	public struct GuildMemberScore
    {
        public NetID NetID;
        public int KillCount;
        public long RankScore;
    }
}
