/*
 * Returns the outcome of an extinct stage run: the player's level, experience, currencies and
 * inventory, ticket state for extinct and normal tickets, and the rewards granted. The full
 * constructor fills most fields in one call, while the parameterless one leaves every field at its
 * default. The I-prefixed read-only properties hand back the matching public fields unchanged.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ExtinctStageConfirmPacket : IPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }
        public ExtinctStageConfirmPacket.ResultType Result;

        /// <summary>
        /// Level, Exp, Gold, Gem and HonorPoint are kept separate from the Reward* fields below.
        /// The constructor sets Level, Exp and Gold but not Gem or HonorPoint.
        /// </summary>
        public Level Level;
        public Exp Exp;
        public Gold Gold;
        public Gem Gem;
        public int HonorPoint;

        public InventoryItem[] Items;
        public StackInventoryItem[] StackItems;

        /// <summary>
        /// ExtinctTicketCount and ExtinctMaxTicketCount come from the extinct parameters.
        /// NormalTicketCount comes from ticketCount and NormalTicketRemainSec from remainSec.
        /// AccumulatedGemUseCount has no constructor parameter.
        /// </summary>
        public int ExtinctTicketCount;
        public int ExtinctMaxTicketCount;
        public int AccumulatedGemUseCount;
        public int NormalTicketCount;
        public int NormalTicketRemainSec;

        public Exp WinExp;
        public ItemTableID[] RewardItems;
        public StackInventoryItem[] RewardStackItems;
        public Gold RewardGold;
        public Gem RewardGem;
        public int RewardHonorPoint;
        public GachaResult GachaResults;

        public MapID MapID;
        public int SkillPoint;
        public int RestSeconds;
        public StackInventoryItem PotionStackItem;

        public MailBoxInfo[] MailBoxInfos;

        /// <summary>
        /// Assigns each argument to its field, and arrays are stored by reference. Gem, HonorPoint,
        /// RewardGem, RewardHonorPoint, AccumulatedGemUseCount and MailBoxInfos have no parameter,
        /// so they keep their default values unless set afterwards.
        /// </summary>
        public ExtinctStageConfirmPacket(
            ResultType result,
            Level level,
            Exp exp,
            Gold gold,
            Exp winExp,
            Gold rewardGold,
            ItemTableID[] rewardItems,
            StackInventoryItem[] rewardStackItems,
            int extinctTicketCount,
            int extinctMaxTicketCount,
            int ticketCount,
            int remainSec,
            InventoryItem[] items,
            StackInventoryItem[] stackItems,
            GachaResult gachaResults,
            MapID mapID,
            int skillPoint,
            int restSeconds,
            StackInventoryItem potionStackItem)
        {
            Result = result;
            this.Level = level;
            this.Gold = gold;
            this.Exp = exp;
            this.WinExp = winExp;
            this.RewardGold = rewardGold;

            this.RewardItems = rewardItems;
            this.RewardStackItems = rewardStackItems;

            this.ExtinctTicketCount = extinctTicketCount;
            this.ExtinctMaxTicketCount = extinctMaxTicketCount;
            this.NormalTicketCount = ticketCount;
            this.NormalTicketRemainSec = remainSec;

            this.Items = items;
            this.StackItems = stackItems;

            this.GachaResults = gachaResults;

            this.MapID = mapID;
            this.SkillPoint = skillPoint;

            this.RestSeconds = restSeconds;
            this.PotionStackItem = potionStackItem;
        }

        public ExtinctStageConfirmPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ExtinctStageConfirm; }
        }

        /// <summary>
        /// True only when Result is SUCCESS (0). That is also the value a packet built with the
        /// parameterless constructor starts with.
        /// </summary>
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        /// <summary>
        /// Returns Result as an int, so SUCCESS gives 0.
        /// </summary>
        public int MessageIndex
        {
            get { return (int)Result; }
        }

        /// <summary>
        /// These getters return GachaResults, Exp, Level, RewardItems, RewardStackItems, WinExp and
        /// RewardGold as they are. For the arrays this is the same instance as the public field, so
        /// edits made through either path reach the same data.
        /// </summary>
        public GachaResult IGachaResults
        {
            get { return this.GachaResults; }
        }

        public Exp IExp
        {
            get { return this.Exp; }
        }

        public Level ILevel
        {
            get { return this.Level; }
        }

        public ItemTableID[] IRewardItems
        {
            get { return this.RewardItems; }
        }

        public StackInventoryItem[] IRewardStackItems
        {
            get { return this.RewardStackItems; }
        }

        public Exp IWinExp
        {
            get { return this.WinExp; }
        }

        public Gold IRewardGold
        {
            get { return this.RewardGold; }
        }
    }
}
