/*
 * Snapshot of user state sent for a reconnect: currencies, inventory, friends, shop, events, mail,
 * guild, tickets, map clears, titles, tower, equipment and elemental data. Most collections are
 * arrays, and every array field is null in a default ReconnectInfo, so readers cannot count on an
 * empty array.
 */
namespace ServerLibrary.Packets
{
    public struct ReconnectInfo
    {
        public bool IsVillage;
        public MissionInfoKey[] RewardAvailableMissions;
        public FriendInfo[] ToFriendInfos;
        public FriendInfo[] RequestFriendInfos;
        public FriendInfo[] InvitedFriendInfos;
        public ShopProductStateInfo[] ShopProductOpenInfos;
        public EventInfo[] EventInfos;
        /// <summary>
        /// Gold and Gem are plain longs here, unlike the Gold and Gem wrapper types used in other
        /// records.
        /// </summary>
        public long Gold;
        public long Gem;
        public int HonorPoint;
        public TimeOptionInfo[] TimeOptionInfos;
        public MailBoxInfo[] MailBoxInfos;
        public FreeShopInfo[] FreeShopInfos;
        public GuildID GuildID;
        public int GuildLeaveRemainSec;
        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;
        public SkillGrownLockID[] SkillGrownLockIDs;
        public int SP;
        public int PurchaseSP;
        public TicketInfo[] TicketInfos;
        public MapClearInfo[] MapClearInfos;
        public int RegionID;
        /// <summary>
        /// ExpansionCount and PetExpansionCount are bytes, so each is limited to 0 to 255.
        /// </summary>
        public byte ExpansionCount;
        public byte PetExpansionCount;
        public StackItemTableID EquipStackItem;
        public StackItemTableID EquipStackItem2;
        public int RestSeconds;
        public int KeepSeconds;
        public int[] EarnedTitles;
        public long RoyalRankExp;
        /// <summary>
        /// As an sbyte, RoyalRankSkillIndex can hold -1 but no value above 127.
        /// </summary>
        public sbyte RoyalRankSkillIndex;
        public InfinityTowerAdvancedStartAvailableInfo[] InfinityTowerAdvancedStartAvailableInfos;
        public int TutorialSequence;
        public UserTicketInfo[] UserTicketInfos;
        public EquipmentSlotGroup ActivatedEquipmentSlotGroup;
        public DispatchMapInfo[] _DispatchMapInfos;
        public AccrueInfo AccrueInfo;
        public ElementalType ElementalType;
        public ElementalInfo[] ElementalInfos;
    }
}
