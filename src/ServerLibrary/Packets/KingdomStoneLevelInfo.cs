/*
 * Plain record that pairs a kingdom stone ID with an item level.
 */
namespace ServerLibrary.Packets
{
    public class KingdomStoneLevelInfo
    {
        public int KingdomStoneID;
        public ItemLevel Level;

    }
}
