/*
 * Ranker row holding a user ID, a rank position and a full CreatureInfo.
 */
namespace ServerLibrary.Packets
{
    public struct LatWeekRankerInfo
    {
        public UserID UserID;
        public int Ranking;
        public CreatureInfo CreatureInfo;
    }
}
