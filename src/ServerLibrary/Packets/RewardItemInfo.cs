/*
 * Value pairing an item table ID with a ushort count.
 */
namespace ServerLibrary.Packets
{
    public struct RewardItemInfo
    {
        public ItemTableID ItemTableID;
        public ushort Count;

        /// <summary>
        /// Omitting count gives 1, but default(RewardItemInfo) bypasses this constructor and has
        /// Count 0.
        /// </summary>
        public RewardItemInfo( ItemTableID itemTableId, ushort count = 1 )
        {
            this.ItemTableID = itemTableId;
            this.Count = count;
        }
    }
}
