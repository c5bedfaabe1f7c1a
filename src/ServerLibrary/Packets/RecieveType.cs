/*
 * Byte-backed receive sources, from Present 0 to Auction 6.
 */
namespace ServerLibrary.Packets
{
    public enum RecieveType : byte
    {
        Present,
        Reward,
        Attend,
        Push,
        Purchase,
        EventBonus,
        Auction
    }
}
