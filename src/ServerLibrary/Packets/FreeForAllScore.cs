/*
 * Per-participant free-for-all tally: a NetID with its kill count and rank score.
 */
namespace ServerLibrary.Packets
{
    public struct FreeForAllScore
    {
        public NetID NetID;
        public int KillCount;
        public long RankScore;
    }
}
