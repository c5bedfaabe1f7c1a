/*
 * Tallies one combat's outcome on the client: kills per creature class, gold and experience
 * gained, boss and semi-boss reward items, hostage and exploration counts, and the stats packed
 * into a BattleResult. OnDead is the main entry point. For each monster it updates the counts,
 * reveals the next reward item, then adds gold and experience, which can heal the player through
 * GoldToHp and level up self-owned creatures. Gold and experience also collect in baskets, and
 * EndGoldTipCounting and AdjustmentExpTip add a percent of those baskets on top. GetTotalWinGold
 * and AccumulatedExp apply the main player's increase-percent stats only when read, and
 * GetCatchMonsters flattens the per-class counts for the battle-end request.
 */
using System;
using Assets.Script.Cripto;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public class CombatRecorder
    {
        /// <summary>
        /// Threshold for IsOverMaxGroggCreatureCount, which returns true once GroggyCreatureCount
        /// reaches it.
        /// </summary>
        public const int MaxGroggyCreatureCount = 5;

        /// <summary>
        /// Raw gold total, read and written only through m_totalWinGold as a Gold value. It holds
        /// kill gold, tip bonuses, box gold and appended rewards. The golden toad share and the
        /// increase-percent bonus are added only in GetTotalWinGold.
        /// </summary>
        private FLSecureLong _totalWinGold;
        /// <summary>
        /// Gold gained from kills since the last StartGoldTipCounting or EndGoldTipCounting.
        /// EndGoldTipCounting turns a percent of it into extra gold and then empties it.
        /// </summary>
        private Gold m_goldBasket;

        /// <summary>
        /// Raw experience total, wrapped through m_accumulatedExp the same way as the gold total.
        /// </summary>
        private FLSecureLong _accumulatedExp;
        /// <summary>
        /// Experience from kills since the last AdjustmentExpTip. StartGoldTipCounting does not
        /// clear it; only AdjustmentExpTip does.
        /// </summary>
        private Exp m_expBasket;
        private float m_comboPoint;

        /// <summary>
        /// The Inc methods bump its counters in place, and the BattleResult getter writes the live
        /// player stats onto it before returning it.
        /// </summary>
        private BattleResult m_battleResult;

        public System.Collections.Generic.List<ExplorationRewardItem> m_explorationRewardItems;

        /// <summary>
        /// Gold amounts per creature type come from the map's table entry, and a map missing from
        /// MapTable falls back to a default WinGoldQuantity. The reward arrays start empty so
        /// ShowGotItem's length checks reveal nothing until results are assigned.
        /// </summary>
        public CombatRecorder(MapID mapID)
        {
            BossRewardItems = new GachaResult[]{};
            SemiBossRewardItems = new GachaResult[]{};

            MapTable.MapInfo mapInfo = MapTable.Get(mapID);
            if (mapInfo == null) {
                WinGoldQuantity = new WinGoldQuantity();
            } else {
                WinGoldQuantity = new WinGoldQuantity(
                    mapInfo.MonsterGold, 
                    mapInfo.SemiGold, 
                    mapInfo.BossGold,
                    mapInfo.ToadGold,
                    mapInfo.BoxGold);
            }

            m_explorationRewardItems = new System.Collections.Generic.List<ExplorationRewardItem>();
        }

        /// <summary>
        /// Uses default gold amounts and sets GoldenToad to true, so a golden toad kill records
        /// GoldenToadDropInfo.
        /// </summary>
        public CombatRecorder()
        {
            BossRewardItems = new GachaResult[] { };
            SemiBossRewardItems = new GachaResult[] { };

            WinGoldQuantity = new WinGoldQuantity();
            GoldenToad = true;
            
            m_explorationRewardItems = new System.Collections.Generic.List<ExplorationRewardItem>();
        }

        /// <summary>
        /// OnDead raises CatchMonsterCount and lowers RemainMonsterCount together, so kills leave
        /// this sum unchanged; for example 3 caught and 7 remaining gives 10.
        /// </summary>
        public int TotalMonsterCount { get { return CatchMonsterCount + RemainMonsterCount; } }

        public int CatchMonsterCount { get;  private set; }
        public int RemainMonsterCount { get; set; }
        public int SemiBossMonsterCount { get; set; }
        public int MyTeamDeadCount { get; private set; }
        public int OtherTeamDeadCount { get; private set; }
        
        public int TotalHostageCount { get { return RescuedHostageCount + RemainHostageCount; } }
        
        public int RescuedHostageCount { get; set; }
        public int RemainHostageCount { get; set; }

        public int ExplorationAkkadCount { get; private set; }

        public WinGoldQuantity WinGoldQuantity { get; set; }
        
        public GachaResult[] BossRewardItems { get; set; }

        public GachaResult[] SemiBossRewardItems { get; set; }

        /// <summary>
        /// Maps a creature ClassID to how many of that class OnDead counted. GetCatchMonsters reads
        /// it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, int> m_catchMonsterCounts = new System.Collections.Generic.Dictionary<int, int>();

        /// <summary>
        /// Rewards revealed so far, in reveal order. RefreshRewardItemDatas clears it.
        /// </summary>
        private System.Collections.Generic.List<GachaResult> m_getItems = new System.Collections.Generic.List<GachaResult>();

        /// <summary>
        /// Builds a new array on each read, so callers cannot change the stored list through it.
        /// </summary>
        public GachaResult[] GetItems
        {
            get { return m_getItems.ToArray(); }
        }

        /// <summary>
        /// Each += on this property reads the secured value, adds, and writes the sum back.
        /// </summary>
        private Gold m_totalWinGold {
            get { return new Gold(_totalWinGold.Value); }
            set { _totalWinGold.Value = value.m_value; }
        }

        private Exp m_accumulatedExp
        {
            get { return new Exp(_accumulatedExp.Value);
            }
            set { _accumulatedExp.Value = value.m_value; }
        }

        /// <summary>
        /// Returns Zero when there is no main player. Otherwise it adds the golden toad share to
        /// the raw total, then adds IncGoldPercent of that sum. For example, raw 1000 plus a toad
        /// share of 200 gives 1200, and the rate is applied to 1200.
        /// </summary>
        public Gold GetTotalWinGold()
        {
            if (Engine.Engine.Instance.MainPlayer == null)
            {
                return Gold.Zero;
            }
            Gold goldenToadLeftHpGold = GetGoldenToadLeftHpGold();
            Gold adjustmentGold = m_totalWinGold + goldenToadLeftHpGold;
            var incAddGold =
                new Gold(Engine.Engine.Instance.MainPlayer.Stat.IncGoldPercent.RateLong(adjustmentGold.RawValue));
            Gold totalGold = adjustmentGold + incAddGold;
            return totalGold;
        }

        /// <summary>
        /// The basket's gold was already counted when it dropped, so only the percent part is added
        /// here and returned. It also heals through GoldToHp, and the basket is cleared afterward.
        /// </summary>
        public Gold EndGoldTipCounting(int percent)
        {
            Gold adjustmentGold = m_goldBasket.Percent(percent);
            m_totalWinGold += adjustmentGold;
            GoldToHp(adjustmentGold);
            m_goldBasket = Gold.Zero;
            return adjustmentGold;
        }

        /// <summary>
        /// Adds IncExpPercent of the raw total at read time, so the stored total never includes
        /// this bonus.
        /// </summary>
        public ServerLibrary.Packets.Exp AccumulatedExp
        {
            get
            {
                var incAddExp =
                    new Exp(Engine.Engine.Instance.MainPlayer.Stat.IncExpPercent.RateLong(m_accumulatedExp.RawValue));
                return m_accumulatedExp + incAddExp;
            }
        }
        public float ComboPoint { get { return m_comboPoint; } }

        public int HonorPoint { get; set; }

        /// <summary>
        /// On every read it overwrites the autoplay flag, HP and final attack and defence with the
        /// current main player values. The counters come from the Inc methods.
        /// </summary>
        public BattleResult BattleResult
        {
            get
            {
                m_battleResult.AutoPlay = Engine.Engine.Instance.IsAutoPlayed;
                m_battleResult.Hp = Engine.Engine.Instance.MainPlayer.Hp.RawValue;
                m_battleResult.Attack = Engine.Engine.Instance.MainPlayer.Stat.FinalOffenceValue;
                m_battleResult.Defence = Engine.Engine.Instance.MainPlayer.Stat.FinalDefenceValue;
                return m_battleResult;
            }
        }

        public void IncFallKillCount()
        {
            m_battleResult.FallKillCount++;
        }

        public void IncUsingPotionCount()
        {
            m_battleResult.UsingPotionCount++;
        }

        public void IncUsingSpecialPotionCount()
        {
            m_battleResult.UsingPotionCount2++;
        }

        public void IncCounterAttackCount()
        {
            m_battleResult.GuardCounterCount++;
        }

        public void IncRollCount()
        {
            m_battleResult.RollCount++;
        }

        public void IncPlayerDeadCount()
        {
            m_battleResult.PlayerDeadCount++;
        }

        private bool m_isGoldDrop = false;

        /// <summary>
        /// Normal combat always drops gold whatever was set. Other combat types use the stored
        /// flag, which starts false.
        /// </summary>
        public bool IsGoldDrop { get
        {
            if (Engine.Engine.Instance.CombatType == CombatType.Normal) { return true; }
            return m_isGoldDrop;
            
        } set { m_isGoldDrop = value; } }

        /// <summary>
        /// Index of the next BossRewardItems entry to reveal. ShowGotItem advances it once per boss
        /// kill.
        /// </summary>
        private int m_bossRewardCount;

        private int m_semibossRewardCount;

        /// <summary>
        /// Resets both reveal indexes along with the list, so the next boss and semi-boss kills
        /// reveal from the first entry of the reward arrays again.
        /// </summary>
        public void RefreshRewardItemDatas()
        {
            m_getItems.Clear();
            m_bossRewardCount = 0;
            m_semibossRewardCount = 0;
        }

        public void AppendComboPoint(float appendPoint)
        {
            m_comboPoint += appendPoint;
        }

        /// <summary>
        /// Builds one entry per ClassID with its kill count, in the dictionary's enumeration order.
        /// </summary>
        public BattleEndRequestPacket.CatchMonster[] GetCatchMonsters()
        {
            BattleEndRequestPacket.CatchMonster[] catchMonsters = new BattleEndRequestPacket.CatchMonster[m_catchMonsterCounts.Count];
            int i = 0;
            foreach (var pair in m_catchMonsterCounts)
            {
                catchMonsters[i++] = new BattleEndRequestPacket.CatchMonster(pair.Key, pair.Value);
            }
            return catchMonsters;
        }

        /// <summary>
        /// A creature already marked IsDead is skipped, so this must run before that flag is set or
        /// the kill counts for nothing. Creatures with ExcludeGainExp get no counts, gold or
        /// experience. The reward reveal runs before gold and experience, and CatchGoldenToad is
        /// set whether or not IsMonsterType counts the toad.
        /// </summary>
        public void OnDead(CreatureScript creature)
        {
            if (creature.IsDead) { return; }
            if (creature.ExcludeGainExp) { return; }

            if (CreatureTypeHelper.IsMonsterType(creature.CreatureType))
            {
                CatchMonsterCount++;
                RemainMonsterCount--;
                if (creature.CreatureType == CreatureType.SemiBossMonster)
                {
                    SemiBossMonsterCount++;
                }
                // The first kill of a class adds an entry of 1, and later kills of that class
                // increment it.
                if (m_catchMonsterCounts.ContainsKey(creature.ClassID))
                {
                    m_catchMonsterCounts[creature.ClassID] = m_catchMonsterCounts[creature.ClassID] + 1;
                }
                else
                {
                    m_catchMonsterCounts.Add(creature.ClassID, 1);
                }
                ShowGotItem(creature.CreatureType);
                ProcessGold(creature);
                ProcessExp(creature);
            }
            if (creature.CreatureType == CreatureType.GoldenToad)
            {
                CatchGoldenToad = true;
            }
        }

        /// <summary>
        /// Counts gold only while gold drops and only for creatures the main player treats as
        /// enemies. The amount goes both into the total and into the basket, so a later
        /// EndGoldTipCounting bonus is based on it.
        /// </summary>
        private void ProcessGold(CreatureScript creature)
        {
            if (IsGoldDrop)
            {
                if (Engine.Engine.Instance.MainPlayer.IsEnemy(creature) == false) { return; }

                Gold acqueredGold = AccWinGold(creature);
                acqueredGold = GetExtraGoldWithSemiBoss(creature, acqueredGold);
                m_totalWinGold += acqueredGold;
                m_goldBasket += acqueredGold;
                GoldToHp(acqueredGold);
            }
        }

        /// <summary>
        /// Only semi-bosses on conquest maps qualify. A roll against the player's semi-boss
        /// extra-gold percent raises the amount to Percent(150) of the base; otherwise the base
        /// amount is returned unchanged.
        /// </summary>
        private static Gold GetExtraGoldWithSemiBoss(CreatureScript creature, Gold gold)
        {
            if (Engine.Engine.Instance.IsConquestMap == false) { return gold; }
            if (creature.CreatureType != CreatureType.SemiBossMonster) { return gold; }
            var rate = Engine.Engine.Instance.MainPlayer.Stat.SemiBossKillExtraGoldProbabilityPercent.Raw;
            if (Util.RandomSuccessMan(rate))
            {
                gold = gold.Percent(150);
            }
            return gold;
        }

        /// <summary>
        /// Experience counts only in Normal combat, only for enemies of Player, and not at the
        /// maximum class level or guardian level. The reward goes into the total and the basket and
        /// is applied to the creatures' stats right away.
        /// </summary>
        private void ProcessExp(CreatureScript creature)
        {
            if (Engine.Engine.Instance.CombatType != CombatType.Normal) { return; }

            if (Engine.Engine.Instance.Player.IsEnemy(creature) == false) { return; }

            if (Engine.Engine.Instance.MainPlayer.Stat.Level.RawValue == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value || Engine.Engine.Instance.MainPlayer.Stat.Level.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
            {
                return;
            }

            var adjustmentExp = new ServerLibrary.Packets.Exp(creature.Stat.RewardExp);

            m_accumulatedExp += adjustmentExp;
            m_expBasket += adjustmentExp;
            ProcessLevelUp(adjustmentExp);
        }

        /// <summary>
        /// Applies the same experience to every non-null self-owned creature in TargetArray on the
        /// client side.
        /// </summary>
        private static void ProcessLevelUp(ServerLibrary.Packets.Exp exp)
        {
            foreach (var creature in Engine.Engine.Instance.CreatureRepository.TargetArray)
            {
                if (creature == null) { continue; }
                if (creature.IsMySelf == false) { continue; }

                // Each self-owned entry in TargetArray gains the experience on its own stat, but
                // the effect only plays for active ones.
                bool isLevelUp = creature.Stat.IncreaseExpOnlyClient(exp);
                if (isLevelUp && creature.Activate)
                {
                    Util.CreateLevelUpEffect(creature.Stat.Level.RawValue);
                }
            }
        }

        /// <summary>
        /// Each boss kill reveals the next BossRewardItems entry, and each semi-boss kill the next
        /// SemiBossRewardItems entry. Once an array runs out, further kills add nothing. Only Item
        /// rewards with a non-empty icon get a looting popup; stack items and gold are recorded
        /// without one.
        /// </summary>
        private void ShowGotItem(CreatureType creatureType)
        {
            if (Engine.Engine.Instance.CombatType != CombatType.Normal) { return; }
            if (Engine.Engine.Instance.UIContainer == null) { return; }

            if (CreatureTypeHelper.IsBoss(creatureType))
            {
                // All boss rewards have already been revealed.
                if (BossRewardItems.Length <= m_bossRewardCount) { return; }
                string itemURL = string.Empty;
                string value = string.Empty;
                var item = BossRewardItems[m_bossRewardCount];
                GradeType grade;
                GachaTypeToURLAndValue(item, out grade, out itemURL, out value);
                if (itemURL != String.Empty)
                {
                    if (item.GachaType == GachaType.Item)
                    {
                        Engine.Engine.Instance.UIContainer.CreateLooting(GachaResultToInventoryItem(item), null);
                    }
                }
                m_getItems.Add(BossRewardItems[m_bossRewardCount]);
                m_bossRewardCount++;
            }
            else if (creatureType == CreatureType.SemiBossMonster)
            {
                if (SemiBossRewardItems.Length <= m_semibossRewardCount) { return; }
                string itemURL = string.Empty;
                string value = string.Empty;
                var item = SemiBossRewardItems[m_semibossRewardCount];
                GradeType grade;
                GachaTypeToURLAndValue(item, out grade, out itemURL, out value);
                if (itemURL != String.Empty)
                {
                    if (item.GachaType == GachaType.Item)
                    {
                        Engine.Engine.Instance.UIContainer.CreateLooting(GachaResultToInventoryItem(item), null);
                    }
                }
                m_getItems.Add(SemiBossRewardItems[m_semibossRewardCount]);
                m_semibossRewardCount++;
            }
            else if(creatureType == CreatureType.GoldenToad)
            {
                // No index is kept here, so each golden toad kill adds the same GoldenToadDropInfo
                // again while GoldenToad is true.
                if (GoldenToad == false) { return; }
                string itemURL = string.Empty;
                string value = string.Empty;
                GradeType grade;
                GachaTypeToURLAndValue(GoldenToadDropInfo, out grade, out itemURL, out value);
                m_getItems.Add(GoldenToadDropInfo);
                if (itemURL != String.Empty)
                {
                    if (GoldenToadDropInfo.GachaType == GachaType.Item)
                    {
                        Engine.Engine.Instance.UIContainer.CreateLooting(GachaResultToInventoryItem(GoldenToadDropInfo), null);
                    }
                }
            }
        }

        /// <summary>
        /// Treats the gacha Value as an item table ID.
        /// </summary>
        private ItemInfo GachaResultToInventoryItem(GachaResult item)
        {
            var info = ItemTable.GetItemInfo(new ItemTableID(item.Value));
            return info;
        }

        /// <summary>
        /// Fills in grade, icon and message by gacha type. An unknown type gets an empty icon,
        /// which the callers use to skip the looting popup.
        /// </summary>
        private void GachaTypeToURLAndValue(GachaResult gacha, out GradeType itemGrade,out string iconURL, out string value)
        {
            if (gacha.GachaType == GachaType.Item)
            {
                var info = ItemTable.GetItemInfo(new ItemTableID(gacha.Value));
                itemGrade = info.Grade;
                iconURL = info.IconID;
                value = info.Name + UIStringDatas.GetStringData(UIStringDatas.StringData.To) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.GetThis); //획득 했을 때.
            }
            else if (gacha.GachaType == GachaType.Stack_Item)
            {
                var info = StackItemTable.GetInfo(new StackItemTableID(gacha.Value));
                itemGrade = info.Grade;
                iconURL = info.IconID;
                value = info.Name + UIStringDatas.GetStringData(UIStringDatas.StringData.To) + " " + gacha.StackCount + UIStringDatas.GetStringData(UIStringDatas.StringData.GetCount); //획득 했을 때.
            }
            else if (gacha.GachaType == GachaType.Gold)
            {
                // Gold rewards share one fixed icon name instead of a table lookup.
                iconURL = "MoneyButtonImage";
                itemGrade = GradeType.None;
                value = gacha.Value + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.GetGolds);
            }
            else
            {
                iconURL = string.Empty;
                itemGrade = GradeType.None;
                value = string.Empty;
            }
        }

        /// <summary>
        /// Looks up the map's gold for the creature type, and the three boss types share BossGold.
        /// Any other type earns nothing.
        /// </summary>
        private Gold AccWinGold(CreatureScript creature)
        {
            switch(creature.CreatureType)
            {
                case CreatureType.Monster:
                    return WinGoldQuantity.MonsterGold;
                case CreatureType.SemiBossMonster:
                    return WinGoldQuantity.SemiGold;
                case CreatureType.BossMonster:
                case CreatureType.RaidBossMonster:
                case CreatureType.ChapterBossMonster:
                    return WinGoldQuantity.BossGold;
                case CreatureType.GoldenToad:
                    return WinGoldQuantity.ToadGold;
            }
            return Gold.Zero;
        }

        /// <summary>
        /// Clears only the gold basket; the experience basket keeps its contents.
        /// </summary>
        public void StartGoldTipCounting()
        {
            m_goldBasket = Gold.Zero;
        }

        /// <summary>
        /// Heals only on conquest maps and only when GoldToHpPercent is non-zero. The heal is that
        /// rate of the gold amount, taken as an int, and it goes to Player.
        /// </summary>
        private static void GoldToHp(Gold gold)
        {
            if (Engine.Engine.Instance.IsConquestMap == false) { return; }
            if (Engine.Engine.Instance.MainPlayer.Stat.GoldToHpPercent.Raw == 0) { return; }
            var curHp = Engine.Engine.Instance.MainPlayer.Stat.GoldToHpPercent.RateInt((int)gold.RawValue);
            Engine.Engine.Instance.Player.CureHpAndSendPacket(curHp, true);
        }

        /// <summary>
        /// Adds the given percent of the experience basket as extra experience and runs it through
        /// level-up. A zero result skips both steps, but the basket is emptied either way, and only
        /// the extra is returned.
        /// </summary>
        public Exp AdjustmentExpTip(int percent)
        {
            Exp adjustExp = m_expBasket.Percent(percent);

            if (adjustExp != Exp.Zero)
            {
                //반영
                m_accumulatedExp += adjustExp;
                ProcessLevelUp(adjustExp);
            }

            m_expBasket = Exp.Zero;
            return adjustExp;
        }

        /// <summary>
        /// Adds the map's box gold on every call. It does not go into the basket, so tip bonuses
        /// never include it.
        /// </summary>
        public void BoxOpened()
        {
            m_totalWinGold += WinGoldQuantity.BoxGold;
            GoldToHp(WinGoldQuantity.BoxGold);
        }

        /// <summary>
        /// External gold also bypasses the basket but can still heal through GoldToHp.
        /// </summary>
        public void AppendGoldReward(ServerLibrary.Packets.Gold goldReward)
        {
            m_totalWinGold += goldReward;
            GoldToHp(goldReward);
        }

        public void AppendExplorationItems(ExplorationRewardItem item)
        {
            // A null item is ignored rather than stored.
            if (item == null) { return; }
            
            m_explorationRewardItems.Add(item);
        }

        public void AppendExplorationAkkadReward(int akkadRewardCount)
        {
            ExplorationAkkadCount += akkadRewardCount;
        }

        /// <summary>
        /// For example, a count of 4 returns false and a count of 5 returns true.
        /// </summary>
        public bool IsOverMaxGroggCreatureCount()
        {
            if (GroggyCreatureCount < MaxGroggyCreatureCount)
            {
                return false;
            }
            return true;
        }

        public int GroggyCreatureCount { get; set; }

        public void SetGoldenToadLeftHpRate(float hpRate)
        {
            m_goldenToadLeftHpRate = hpRate;
        }

        /// <summary>
        /// Fraction of the golden toad's HP still remaining. It starts at 1, so none of the toad
        /// gold counts until a lower rate is set.
        /// </summary>
        private float m_goldenToadLeftHpRate = 1.0f;

        public bool CatchGoldenToad { get; private set; }
        public GachaResult GoldenToadDropInfo { get; set; }

        public bool GoldenToad { get; set; }

        public int GetStageRewardGold { get; set; }

        /// <summary>
        /// A caught toad yields its full ToadGold. Otherwise the share matches the HP removed:
        /// ToadGold 1000 with a rate of 0.25 gives 1000 × 0.75 = 750, truncated to a whole amount.
        /// </summary>
        private Gold GetGoldenToadLeftHpGold()
        {
            if (CatchGoldenToad)
            {
                return new Gold(WinGoldQuantity.ToadGold.RawValue);
            }
            float goldenToadLeftHpGold = WinGoldQuantity.ToadGold.RawValue*(1 - m_goldenToadLeftHpRate);
            var result = new Gold((long)goldenToadLeftHpGold);
            return result;
        }
    }
}
