/*
 * Plain data holders: one for an item's table ID and level, one for a numbered stone's level and
 * experience.
 */
namespace ServerLibrary.Packets
{
    public class KingdomStoneItemInfo
    {
        //아이템 정보
        public ItemTableID        ItemTableID;
        public ItemLevel          ItemLevel;
    }

    public class KingdomStoneInfo
    {
        //성물 정보
        public int KingdomStoneID;
        public ItemLevel ItemLevel;
        public ItemExp ItemExp;
    }
}
