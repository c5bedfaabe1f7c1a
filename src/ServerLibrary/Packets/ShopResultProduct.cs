/*
 * Purchase result payload: currencies, tickets, items, honor, free-shop state, mail, attendance,
 * reward amounts, Akkad, guild and mileage points, and time options.
 */
namespace ServerLibrary.Packets
{
    public struct ShopResultProduct
    {
        public Gem Gem;
        public Gold Gold;
        public int TicketCount;
        public int TicketRemainSec;
        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;
        public int HonorPoint;
        public FreeShopInfo FreeShopInfo;
        public MailBoxInfo[] MailBoxInfos;
        public AuthorizeConfirmPacket.AttendInfo[] PurchaseAttendInfos;

        /// <summary>
        /// These Reward fields are separate from the Gem, Gold, TicketCount and HonorPoint fields
        /// above, not aliases of them.
        /// </summary>
        public Gem RewardGem;
        public Gold RewardGold;
        public int RewardTicketCount;
        public int RewardHonorPoint;
        public int Akkad;

        public int GuildPoint;

		public int MileagePoint;

        public TimeOptionInfo[] TimeOptionInfos;
    }
}
