/*
 * Large response carrying the selected class's state: inventories, skill and ticket data, map
 * clears, shop states, royal rank, tutorial, mastery and equipment-slot fields. Success is a
 * single Boolean, so IsSuccess returns it and MessageIndex is fixed at -1. Every field is public
 * and left at its default by the empty constructor.
 */
using System;

namespace ServerLibrary.Packets
{
    public class SelectCreatureConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public Boolean Success;
        /// <summary>
        /// Lower-case classID, unlike the other fields; references must use this exact spelling.
        /// </summary>
        public ClassID classID;

        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;
        public SkillGrownLockID[] SkillGrownLockIDs;

        public int SP;
        public int PurchaseSP;
        public TicketInfo[] TicketInfos;
        public MapClearInfo[] MapClearInfos;
        public MissionInfoKey[] RewardAvailableMissions;
        public int RegionID;
        public byte ExpansionCount;
        public byte PetExpansionCount;
        public StackItemTableID EquipStackItem;
        public StackItemTableID EquipStackItem2;
		public Int32 RestSeconds;
		public Int32 ConnectKeepSeconds;
        public Int32[] EarnedTitles;

        /// <summary>
        /// Int64, matching the long RoyalRankExp in RoyalRankUpConfirmPacket.
        /// </summary>
        public Int64 RoyalRankExp;
        public sbyte RoyalRankSkillIndex;

        public InfinityTowerAdvancedStartAvailableInfo[] InfinityTowerAdvancedStartAvailableInfos;

        public bool TutorialEnabled;
        public Int32 TutorialSequence;

        /// <summary>
        /// The same ShopProductStateInfo array type that ShopProductOpenNotifyPacket carries under
        /// the same name.
        /// </summary>
        public ShopProductStateInfo[] ShopProductOpenInfos;

        public int Akkad;
        public ServerSkillMasteryInfo[] SkillMasteryInfos;
        public SkillMasteryType CurrentSkillMastery;
        public SkillMasteryType OpenSkillMastery;
        public Boolean IsGuardian;
        public EquipmentSlotGroup ActivatedEquipmentSlotGroup;

        public GuardinRewardType GuardinRewardType;

        public SelectCreatureConfirmPacket()
        {

        }

        public PacketID ID
        {
            get { return PacketID.SelectCreatureConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return Success;
            }
        }

        public int MessageIndex
        {
            get
            {
                return -1;
            }
        }
    }
}
