/*
 * Reply to a finished single battle. It holds the player's level, exp, gold, gem, honor points and
 * item arrays, and the battle's WinExp and Reward fields. It also carries ticket state, gacha
 * results, the map and its clear level, skill points, remaining seconds, two potion stacks and
 * mail. It implements ISingleBattleResult through I-prefixed properties that forward these fields,
 * so callers can read the outcome without knowing the packet type. Success means Result is
 * SUCCESS, and the numeric result is the message index.
 */
namespace ServerLibrary.Packets
{
    public class BattleEndConfirmPacket : ISingleBattleResult, IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            /// <summary>
            /// Only success is named, but an int-based enum can hold any int, so other codes still
            /// arrive and pass through MessageIndex unchanged.
            /// </summary>
            SUCCESS = 0
        }

        public ResultType Result;

        public bool IsStageCleared;

        public Level Level;
        public Exp Exp;
        public Gold Gold;
        public Gem Gem;
        public int HonorPoint;
        public InventoryItem[] Items;
        public StackInventoryItem[] StackItems;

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
        public MapClearLevel MapClearLevel;

        public int SkillPoint;
        public int RestSeconds;
        public StackInventoryItem PotionStackItem;
        public StackInventoryItem PotionStackItem2;
        public MailBoxInfo[] MailBoxInfos;

        /// <summary>
        /// Fills twenty fields from its arguments; ticketCount and remainSec go to
        /// NormalTicketCount and NormalTicketRemainSec. Gem, HonorPoint, RewardGem,
        /// RewardHonorPoint and MailBoxInfos are not set here and keep their default values.
        /// </summary>
        public BattleEndConfirmPacket(
            ResultType result,
            bool isStageCleared,
            Level level,
            Exp exp,
            Gold gold,
            Exp winExp,
            Gold rewardGold,
            ItemTableID[] rewardItems,
            StackInventoryItem[] rewardStackItems,
            int ticketCount,
            int remainSec,
            InventoryItem[] items,
            StackInventoryItem[] stackItems,
            GachaResult gachaResults,
            MapID mapID,
            MapClearLevel mapClearLevel,
            int skillPoint,
            int restSeconds,
            StackInventoryItem potionStackItem,
            StackInventoryItem potionStackItem2
        )
        {
            Result = result;
            IsStageCleared = isStageCleared;
            Level = level;
            Gold = gold;
            Exp = exp;
            WinExp = winExp;
            RewardGold = rewardGold;
            RewardItems = rewardItems;
            RewardStackItems = rewardStackItems;
            NormalTicketCount = ticketCount;
            NormalTicketRemainSec = remainSec;
            Items = items;
            StackItems = stackItems;
            GachaResults = gachaResults;
            MapID = mapID;
            MapClearLevel = mapClearLevel;
            SkillPoint = skillPoint;
            RestSeconds = restSeconds;
            PotionStackItem = potionStackItem;
            PotionStackItem2 = potionStackItem2;
        }

        public BattleEndConfirmPacket() { }

        public PacketID ID { get { return PacketID.BattleEndConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }

        /// <summary>
        /// These properties only return their fields, so a change to a field shows through them at
        /// once.
        /// </summary>
        public bool IsCleared { get { return IsStageCleared; } }
        public GachaResult IGachaResults { get { return GachaResults; } }

        public Exp IExp { get { return Exp; } }
        public Level ILevel { get { return Level; } }
        public ItemTableID[] IRewardItems { get { return RewardItems; } }
        public StackInventoryItem[] IRewardStackItems { get { return RewardStackItems; } }
        public Exp IWinExp { get { return WinExp; } }
        public Gold IRewardGold { get { return RewardGold; } }
        public MapClearLevel IMapClearLevel { get { return MapClearLevel; } }

    }
}
