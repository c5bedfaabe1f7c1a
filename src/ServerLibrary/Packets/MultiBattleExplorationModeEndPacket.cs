/*
 * Carries the end-of-exploration outcome. This covers the battle result, level, experience, skill
 * points, potions, currencies, inventories, gacha results, picked-up items and mail. It then adds
 * damage totals, rankings, conditions, event trigger IDs and killed monsters.
 */
using ServerLibrary;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public class MultiBattleExplorationModeEndPacket : IPacket
    {
        public MultiBattleResult Result;
        public Level Level;
        public Exp Exp;
        public int SkillPoint;
        public StackInventoryItem PotionStackItem;
        public StackInventoryItem PotionStackItem2;
        public Gold TotalGold;
        public Gem TotalGem;
        public int Akkad;
        public int TotalHonorPoint;
        public GachaResult[] RewardGachaResults;
        public int MvpAkkad;
        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;
        public InventoryItem[] GachaInventoryItems;
        public StackInventoryItem[] GachaStackItems;
        public GachaResult[] GachaResult;
        public StackInventoryItem[] PickUpItems;
        public MailBoxInfo[] MailBoxInfos;

        /// <summary>
        /// Damage and TotalDamage are long, so accumulated damage can exceed the int range.
        /// </summary>
        public long Damage;
        public long TotalDamage;
        public ExplorationRanking[] ExplorationRankingInfos;
        public ExplorationConditionData[] ExplorationConditions;
        public int[] ExplorationEventTriggerIDs;
        public ExplorationMonsterKilledData[] ExplorationKillMonsters;

        public MultiBattleExplorationModeEndPacket()
        { }

        /// <summary>
        /// The property is virtual, so a derived packet can report its own PacketID.
        /// </summary>
        public virtual PacketID ID
        {
            get { return PacketID.MultiBattleExplorationModeEnd; }
        }
    }
}
