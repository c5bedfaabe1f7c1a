/*
 * Models one owned item whose stored fields are combined with static tables (ItemTable,
 * ItemGradeLevelTable, DynamicOptionGroupTable, ItemDynamicValueTable and the grade tables) to
 * produce stat values, names and colored UI text. The shown stat is GetValue() plus a level bonus
 * looked up by region, grade, level and item type, and most description members build on that sum,
 * TotalValue. Equals, GetHashCode and the == operators all define identity by ID alone. Info is
 * fetched again from ItemTable on every access, so nearly every computed member depends on
 * ItemTableID resolving there. The upgrade helpers follow the UpgradeItemTableId chain, either to
 * total the remaining experience or to spend a given amount.
 */
using Assets.Script.Engine.Option;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
    public class InventoryItem
    {
        /// <summary>
        /// This creature's class and level drive the heir-equipment value scaling in GetValue. When
        /// it is null, GetValueFromCreatureInfo falls back to the engine's PlayerInfo. UnEquip
        /// clears it.
        /// </summary>
        public CreatureInfo OwnerInfo {
            get;
            set;
        }

        /// <summary>
        /// Starts with ItemID.Invalid and no owner; all other fields keep their type defaults.
        /// </summary>
        public InventoryItem()
        {
            ID = ItemID.Invalid;
            OwnerInfo = null;
        }

        /// <summary>
        /// Sets the core stored fields and stores the arrays by reference without copying them.
        /// Equip, ItemLock, LegendDynamicOptions, DynamicOptionGroupID, RemainSec and the remaining
        /// fields stay at their defaults.
        /// </summary>
        public InventoryItem(
            ItemID id, 
            ItemTableID itemTableID, 
            EquipIndex equipIndex, 
            int value, 
            byte level, 
            int exp, 
            DynamicOption[] dynamicOptions, 
            StackItemTableID[] socketInfos)
        {
            ID = id;
            ItemTableID = itemTableID;
            EquipIndex = equipIndex;
            Value = value;
            Level = level;
            Exp = exp;
            DynamicOptions = dynamicOptions;
            SocketInfos = socketInfos;
            OwnerInfo = null;
        }

        /// <summary>
        /// Copies field by field and gives the copy its own DynamicOptions, SocketInfos and
        /// LegendDynamicOptions arrays, so assigning an element in one array does not change the
        /// other; null arrays stay null. OwnerInfo, ItemLock, RemainSec, DeleteTime and the other
        /// fields not listed here keep their defaults in the copy.
        /// </summary>
        public InventoryItem(InventoryItem original)
        {
            ID = original.ID;
            ItemTableID = original.ItemTableID;
            Equip = original.Equip;
            Value = original.Value;
            Level = original.Level;
            Exp = original.Exp;

            if (original.DynamicOptions != null)
            {
                DynamicOptions = new DynamicOption[original.DynamicOptions.Length];
                Array.Copy(original.DynamicOptions, DynamicOptions, original.DynamicOptions.Length);
            }

            if (original.SocketInfos != null)
            {
                SocketInfos = new StackItemTableID[original.SocketInfos.Length];
                Array.Copy(original.SocketInfos, SocketInfos, original.SocketInfos.Length);
            }

            if (original.LegendDynamicOptions != null)
            {
                LegendDynamicOptions = new DynamicOption[original.LegendDynamicOptions.Length];
                Array.Copy(original.LegendDynamicOptions, LegendDynamicOptions, original.LegendDynamicOptions.Length);
            }

            DynamicOptionGroupID = original.DynamicOptionGroupID;
            EquipCostumeGroup = original.EquipCostumeGroup;
            EquipIndex = original.EquipIndex;
        }

        /// <summary>
        /// Equipped state comes only from EquipIndex; the separate Equip flag is not consulted.
        /// </summary>
        public bool IsEquip => EquipIndex != EquipIndex.None;

        /// <summary>
        /// Drops the owner and resets EquipIndex to None, which makes IsEquip false; the Equip flag
        /// is left as it was.
        /// </summary>
        public void UnEquip()
        {
            if(OwnerInfo != null)
            {
                OwnerInfo = null;
            }
            EquipIndex = EquipIndex.None;
        }

        /// <summary>
        /// An equipped item returns its current slot; an unequipped one returns the first slot that
        /// ItemTypeHelper lists for its type.
        /// </summary>
        public EquipIndex EquipTargetIndex
        {
            get
            {
                return IsEquip ? EquipIndex : ItemTypeHelper.ToEquipIndex(Info.Type)[0];
            }
        }

        /// <summary>
        /// Identity key: equality, hashing and the == operators compare only this value.
        /// </summary>
        public ItemID ID;

        public ItemTableID ItemTableID;

        public bool Equip;

        public bool ItemLock;

        /// <summary>
        /// Base stat that GetValue returns for items that are not heir equipment.
        /// </summary>
        public int Value;

        public byte Level;

        public int Exp;

        /// <summary>
        /// Each entry's option ID and value position are resolved through ItemDynamicValueTable;
        /// entries with an Invalid ID or no table match are skipped.
        /// </summary>
        public DynamicOption[] DynamicOptions;

        public DynamicOption[] LegendDynamicOptions;

        public StackItemTableID[] SocketInfos;

        /// <summary>
        /// Looked up in DynamicOptionGroupTable to find the title that Name and NameForRenderer put
        /// in front of the item name.
        /// </summary>
        public int DynamicOptionGroupID;

        public int AddLevelupRate;

        public byte TradePossibleCount;

        public CostumeEquipSlotGroup EquipCostumeGroup;

        /// <summary>
        /// EquipIndex.None means unequipped; IsEquip, UnEquip and EquipTargetIndex all depend on
        /// that rule.
        /// </summary>
        public EquipIndex EquipIndex;

        public sbyte ChangedDynamicOptionPosition;

        public EquipmentSlotGroup EquipmentSlotGroup;

        /// <summary>
        /// IsExpired adds these seconds to the server time for Limit-type items.
        /// </summary>
        public int RemainSec;

        public byte LimitType;

        public long DeleteTime;

        /// <summary>
        /// Compares by ID only, so two items with the same ID but different levels or options count
        /// as equal.
        /// </summary>
        protected bool Equals(InventoryItem other)
        {
            if (other == null)
            {
                return false;
            }

            return ID.Equals(other.ID);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain InventoryItem with the same ID.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((InventoryItem)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same ID that Equals compares, which keeps hashing consistent with
            // equality.
            return ID.GetHashCode();
        }

        /// <summary>
        /// Looks the item up in ItemTable on every access without caching; many members read it
        /// several times per call.
        /// </summary>
        public ItemInfo Info
        {
            get
            {
                ItemInfo info = ItemTable.GetItemInfo(ItemTableID);
                return info;
            }
        }

        /// <summary>
        /// Puts the dynamic-option group title in front of the item name when there is one: with
        /// title Sharp and item name Sword the result is Sharp Sword. A missing group element, a
        /// null title or an empty title each return the plain item name.
        /// </summary>
        public string Name
        {
            get
            {
                DynamicOptionGroupElement element;
                element = DynamicOptionGroupTable.GetElement(DynamicOptionGroupID);
                string title = string.Empty;

                if (element != null)
                {
                    title = element.Name;
                }
                else
                {
                    return Info.Name;
                }

                if (title == null)
                {
                    title = string.Empty;
                }

                if (title == string.Empty)
                {
                    return Info.Name;
                }
                else
                {
                    return string.Format("{0} {1}", title, Info.Name);
                }
            }
        }

        /// <summary>
        /// Uses the same title rule as Name but joins with a newline followed by a space, so Sharp
        /// and Sword become Sharp, then a new line holding a space and Sword.
        /// </summary>
        public string NameForRenderer
		{
			get
			{
				DynamicOptionGroupElement element;
				element = DynamicOptionGroupTable.GetElement(DynamicOptionGroupID);
				string name = string.Empty;
				if(element != null)
				{
					name = element.Name;
				}

				if(name == null)
				{
					name = string.Empty;
				}

				if(name == string.Empty)
				{
					return Info.Name;
				}
				else
				{
					return string.Format("{0}\n {1}", name, Info.Name);
				}
			}
		}

        /// <summary>
        /// Maps the item type to the stat it raises and uses TotalValue as the amount: Weapon,
        /// Belt, Bracelet and CostumeWeapon raise offence, Cloak and CostumeUnderwear raise max HP,
        /// and every other type raises defence. ValueTypeString uses the same grouping, so the two
        /// must change together.
        /// </summary>
        public Assets.Script.Engine.Option.OptionValue GetValueOption()
		{
			switch(Info.Type)
			{
				case ItemType.Weapon:
				case ItemType.Belt:
				case ItemType.Bracelet:
				case ItemType.CostumeWeapon:
					return new Assets.Script.Engine.Option.OptionValue(Assets.Script.Engine.Option.OptionType.IncOffence, TotalValue);
				case ItemType.Cloak:
				case ItemType.CostumeUnderwear:
					return new Assets.Script.Engine.Option.OptionValue(Assets.Script.Engine.Option.OptionType.IncMaxHp, TotalValue);
				default:
					return new Assets.Script.Engine.Option.OptionValue(Assets.Script.Engine.Option.OptionType.IncDefence, TotalValue);
			}
		}

        public int LevelValue
        {
            get
            {
                return GetLevelValue(this.Level);
            }
        }

        /// <summary>
        /// Relies on GetNextLevel, so at the maximum level this equals LevelValue.
        /// </summary>
        public int NextLevelValue
        {
            get
            {
                byte level = GetNextLevel();
                return GetLevelValue(level);
            }
        }

        /// <summary>
        /// Evaluates the level bonus at a fixed level of 15, whatever the item's own Level is.
        /// </summary>
        public int TranscendenStoneLevelValue
        {
            get
            {
                byte level = 15;
                return GetLevelValue(level);
            }
        }

        /// <summary>
        /// At level 0, GetPrevLevel stays at 0, so this equals LevelValue.
        /// </summary>
        public int PrevLevelValue
        {
            get
			{
				byte level = GetPrevLevel();
				return GetLevelValue(level);
            }
        }

        public int PrevTotalLevelValue
        {
            get
			{
				return GetValue() + PrevLevelValue;
            }
        }

        /// <summary>
        /// Gives the bonus gained by the last level: with LevelValue 30 and PrevLevelValue 22 this
        /// is 8, and at level 0 it is 0.
        /// </summary>
        public int OffsetLevelValue
        {
            get
			{
				return LevelValue - PrevLevelValue;
            }
        }

        /// <summary>
        /// Builds a key from the item's region, grade and the given level, then reads the column
        /// for the item's type. A missing table row, or a type with no column such as Pet, yields
        /// 0.
        /// </summary>
        public int GetLevelValue(byte level)
		{
			var key = new ItemGradeLevelKey(Info.RegionID, Info.Grade, level);
			var data = ItemGradeLevelTable.GetItemGradeLevelInfo(key);
			if (null == data)
			{
				return 0;
			}

			switch (Info.Type)
			{
				case ItemType.Weapon:
					return data.WeaponValue;
				case ItemType.Armor:
					return data.ArmorValue;
				case ItemType.Boots:
					return data.BootsValue;
				case ItemType.Glove:
					return data.GloveValue;
				case ItemType.Helmet:
					return data.HelmetValue;
				case ItemType.Necklace:
					return data.NecklaceValue;
				case ItemType.Ring:
					return data.RingValue;
				case ItemType.Cloak:
					return data.CloakValue;
				case ItemType.Belt:
					return data.BeltValue;
				case ItemType.Bracelet:
					return data.BraceletValue;
				case ItemType.CostumeArmor:
					return data.CostumeArmorValue;
				case ItemType.CostumeUnderwear:
					return data.CostumeUnderwearValue;
				case ItemType.CostumeWeapon:
					return data.CostumeWeaponValue;
				default:
					return 0;
			}

		}

        /// <summary>
        /// Adds the base value and the level bonus: base 100 with bonus 20 gives 120. Most
        /// descriptions and GetValueOption show this sum.
        /// </summary>
        public int TotalValue
        {
            get
            {
                return GetValue() + LevelValue;
            }
        }

        public int NextLevelItemTotalValue
        {
            get
            {
                return GetValue() + NextLevelValue;
            }
        }

        public string GetValueDesc()
        {
            string result = NormalValue();
            return result;
        }

        /// <summary>
        /// The text shows the total, but the color and arrow come from comparing only the base
        /// GetValue() with compareValue; GetTotalValueDesc compares the total instead.
        /// </summary>
        public string GetValueDesc(int compareValue)
        {
            string result = NormalValue();
            result = CompareNormalValue(result, compareValue);
            return result;
        }

        public string GetTotalValueDesc(int compareValue)
        {
            string result = NormalValue();
            return CompareTotalValue(result, compareValue);
        }

        /// <summary>
        /// Shows the label, the base value and the level bonus in parentheses, for example label
        /// 100(+20).
        /// </summary>
        public string GetValueLevelDesc()
        {
            string result = string.Format("{0} {1}(+{2})", ValueTypeString, GetValue(), LevelValue);
            return result;
        }

        public string GetValueLevelDesc(int compareValue)
        {
            string result = string.Format("{0} {1}(+{2})", ValueTypeString, GetValue(), LevelValue);
            result = CompareNormalValue(result, compareValue);
            return result;
        }

        /// <summary>
        /// Shows the split base and bonus text but colors it by comparing TotalValue with
        /// compareValue.
        /// </summary>
        public string GetTotalValueLevelDesc(int compareValue)
        {
            string result = GetValueLevelDesc();
            return CompareTotalValue(result, compareValue);
        }

        /// <summary>
        /// Shows the label, a space and the summed base plus level bonus, for example label 120.
        /// </summary>
        private string NormalValue()
        {
            string result = ValueTypeString + " " + (GetValue() + LevelValue);
            return result;
        }

        /// <summary>
        /// Joins the label and base value with no separator. The bonus is appended inside a color
        /// tag only when LevelValue is positive, so with a bonus of 0 only the label and base value
        /// remain.
        /// </summary>
        public string GetValueDescAppendLevelValue
        {
            get
            {
                string levelValue = LevelValue > 0 ? string.Format("[76E819](+{0})", LevelValue) : string.Empty;
                return string.Format("{0}{1}{2}", ValueTypeString, GetValue(), levelValue);
            }
        }

        /// <summary>
        /// Looks up the UI label for the stat the item raises, grouped exactly as in
        /// GetValueOption.
        /// </summary>
        public string ValueTypeString
        {
            get
            {
                switch (Info.Type)
                {
                    case ItemType.Weapon:
                    case ItemType.Belt:
                    case ItemType.Bracelet:
                    case ItemType.CostumeWeapon:
                        return UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower);
                    case ItemType.Cloak:
                    case ItemType.CostumeUnderwear:
                        return UIStringDatas.GetStringData(UIStringDatas.StringData.AppendHP);
                    default:
                        return UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower);
                }
            }
        }

        private string CompareNormalValue(string data, int value)
        {
            return MakeColoredDesc(data, GetValue(), value);
        }

        private string CompareTotalValue(string data, int value)
        {
            return MakeColoredDesc(data, TotalValue, value);
        }

        /// <summary>
        /// Wraps data in one of three color tags and closes it with [-]. A target above the
        /// condition adds the ArrowUp string, an equal target adds nothing, and a lower one adds
        /// ArrowDown. With target 120 and condition 100 the result is the first tag, then data,
        /// then the up-arrow string, then [-].
        /// </summary>
        private string MakeColoredDesc(string data, int target, int condition)
        {
            string colorDesc;
            string differentDesc;

            if (target > condition)
            {
                colorDesc = "[80D704]";
                differentDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp);
            }
            else if (target == condition)
            {
                colorDesc = "[9B998E]";
                differentDesc = string.Empty;
            }
            else
            {
                colorDesc = "[FF6666]";
                differentDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown);
            }

            return string.Format("{0}{1}{2}[-]", colorDesc, data, differentDesc);
        }

        public Assets.Script.Engine.Option.OptionValue[] DynamicOptionValues
        {
            get
            {

                var options = new List<Assets.Script.Engine.Option.OptionValue>();
                FillDynamicOptionValues(DynamicOptions, options);
                return options.ToArray();
            }
        }

        /// <summary>
        /// Regular dynamic options come first, then legend options, each in array order.
        /// </summary>
        public Assets.Script.Engine.Option.OptionValue[] LegendAndDynamicOptionValues
        {
            get
            {
                var options = new List<Assets.Script.Engine.Option.OptionValue>();
                FillDynamicOptionValues(DynamicOptions, options);
                FillDynamicOptionValues(LegendDynamicOptions, options);
                return options.ToArray();
            }
        }

        /// <summary>
        /// Appends resolved options to the list. A null or empty array adds nothing, and entries
        /// with an Invalid ID or no table match are skipped, so the list can grow by fewer items
        /// than the array holds.
        /// </summary>
        private static void FillDynamicOptionValues(DynamicOption[] dynamicOptions, List<OptionValue> optionValues)
        {
            if (null == dynamicOptions || 0 == dynamicOptions.Length)
            {
                return;
            }

            for (int i = 0; i < dynamicOptions.Length; ++i)
            {
                ItemDynamicOptionID optionId = dynamicOptions[i].DynamicOptionValueID;
                if (optionId == ItemDynamicOptionID.Invalid)
                {
                    continue;
                }

                OptionValue info = ItemDynamicValueTable.GetOptionInfo(optionId, dynamicOptions[i].OptionValuePosition);
                if (null == info)
                {
                    continue;
                }

                optionValues.Add(info);
            }
        }

        public string Desc
        {
            get
            {
                string result = string.Empty;
                result = GetValueDesc();
                return result;
            }
        }

        /// <summary>
        /// Joins the type's unique-option description with each dynamic option's description and
        /// then passes the text to Util.TrimAll; either part may be absent.
        /// </summary>
        public string UniqueDesc
		{
			get
			{
				string allText = string.Empty;

				if (Info.UniqueOption != null)
					allText = Info.UniqueOption.GetDesc();

				if (DynamicOptions != null && DynamicOptions.Length > 0)
					allText += GetDynamicOptionDesc(DynamicOptions);

				return Util.TrimAll(allText);
			}
		}

		public string UniqueValue
		{
			get
			{
				string allText = string.Empty;

				if (Info.UniqueOption != null)
					allText = Info.UniqueOption.GetValue();

				if (DynamicOptions != null && DynamicOptions.Length > 0)
					allText += GetDynamicOptionValue(DynamicOptions);

				return Util.TrimAll(allText);
			}
		}

		/// <summary>
		/// Uses GetDescAppendValue(true) for the unique option and mode 2 (description, a space,
		/// then the value) for the dynamic options.
		/// </summary>
		public string UniqueDescAppendValue
		{
			get
			{
				string allText = string.Empty;

				if (Info.UniqueOption != null)
					allText = Info.UniqueOption.GetDescAppendValue(true);

				if (DynamicOptions != null && DynamicOptions.Length > 0)
					allText += GetDynamicOptionDescAppendValue(DynamicOptions);

				return Util.TrimAll(allText);
			}
		}

		/// <summary>
		/// Covers only LegendDynamicOptions; the unique and regular dynamic options are left out.
		/// </summary>
		public string LegendOptionDescAppendValue
		{
			get
			{
				string allText = string.Empty;

				if (LegendDynamicOptions != null && LegendDynamicOptions.Length > 0)
					allText += GetDynamicOptionDescAppendValue(LegendDynamicOptions);

				return Util.TrimAll(allText);
			}
		}

		/// <summary>
		/// Requires Info.UniqueOption to be non-null, because unlike the properties above this
		/// method does not check it.
		/// </summary>
		public string UniqueDescAppendValueIndex(int index)
		{
			return Info.UniqueOption.GetDesc(index, false) + Info.UniqueOption.GetValue(index, false);
		}

       

        /// <summary>
        /// Colors the text by comparing only the base value, through GetValueDesc(int).
        /// </summary>
        public string DescCompare(int targetValue)
        {
            string result = string.Empty;
            result = GetValueDesc(targetValue);
            return result;
        }

        private string GetDynamicOptionDesc(DynamicOption[] options)
        {
            System.Text.StringBuilder result = new StringBuilder();
            GetOptionInfo(result, 0, options);
            return result.ToString();
        }

        private string GetDynamicOptionValue(DynamicOption[] options)
        {
            System.Text.StringBuilder result = new StringBuilder();
            GetOptionInfo(result, 1, options);
            return result.ToString();
        }

        private string GetDynamicOptionDescAppendValue(DynamicOption[] options)
        {
            System.Text.StringBuilder result = new StringBuilder();
            GetOptionInfo(result, 2, options);
            return result.ToString();
        }

        /// <summary>
        /// Mode 0 appends each description and mode 1 each value. Any other mode appends the
        /// description with its first flag false, a space, and the value. The options array must be
        /// non-null; every caller here checks that before calling.
        /// </summary>
        private void GetOptionInfo(System.Text.StringBuilder builder, int type, DynamicOption[] options)
        {
            for (int i = 0; i < options.Length; ++i)
            {
                DynamicOption dyOption = options[i];
                ItemDynamicOptionID optionId = dyOption.DynamicOptionValueID;
                if (optionId == ItemDynamicOptionID.Invalid)
                {
                    continue;
                }

                OptionValue info = ItemDynamicValueTable.GetOptionInfo(optionId, options[i].OptionValuePosition);
                if (null == info)
                {
                    continue;
                }

                if (0 == type)
                {
                    builder.Append(info.GetDesc(true, uint.MaxValue));
                }
                else if (1 == type)
                {
                    builder.Append(info.GetValue(true));
                }
                else
                {
                    builder.Append(info.GetDesc(false, uint.MaxValue) + " ");
                    builder.Append(info.GetValue(true));
                }
            }
        }

        /// <summary>
        /// ItemLevelKey takes region, level and grade in that order, unlike ItemGradeLevelKey,
        /// which takes region, grade and level.
        /// </summary>
        public ItemLevelKey GetLevelKey()
        {
            ItemLevelKey key = new ItemLevelKey(Info.RegionID, Level, Info.Grade);
            return key;
        }

        public ItemLevelKey GetNextLevelKey()
        {
            var level = GetNextLevel();
            ItemLevelKey key = new ItemLevelKey(Info.RegionID, level, Info.Grade);
            return key;
        }

        /// <summary>
        /// Stays at MaxItemLevel rather than going past it.
        /// </summary>
        private byte GetNextLevel()
		{
			if (Level == ItemMaxLevelHelper.MaxItemLevel)
			{
				return Level;
			}

			return (byte)(Level + 1);
		}

		/// <summary>
		/// Floors at 0; because Level is a byte, only 0 reaches this branch.
		/// </summary>
		private byte GetPrevLevel()
        {
            if (Level <= 0)
            {
                return 0;
            }

            return (byte)(Level - 1);
        }

        public ItemGradeKey GetGradeKey()
        {
            return Info.GetGradeKey();
        }

        /// <summary>
        /// 각성에 필요한 남은 경험치
        /// </summary>
        public int GetTotalRemainExpForUpgrade()
        {
            // Adds what the current grade still needs to the full requirement of each later grade
            // in the UpgradeItemTableId chain, but leaves out the last grade, the one with no
            // further upgrade. Example: the current grade needs 100 and Exp is 30, giving 70; next
            // grade A needs 200 and leads to B, which needs 300 and has no upgrade; 200 is added
            // but B's 300 is not, for a total of 270.
            var info = ItemTable.GetItemInfo(ItemTableID);
            int expSum = Mathf.Max(0, GetGradeExp(info) - Exp);

            info = info.UpgradeItemTableId == ItemTableID.Invalid ? null : ItemTable.GetItemInfo(info.UpgradeItemTableId);
            if (info != null)
            {
                var exp = GetGradeExp(info);
                // Also stops when a grade needs no experience, which includes a missing table
                // entry, because GetGradeExp returns 0 for null.
                while (exp > 0)
                {
                    var upgradeItemTableId = info.UpgradeItemTableId;
                    if (upgradeItemTableId == ItemTableID.Invalid)
                        break;
                    expSum += exp;
                    info = ItemTable.GetItemInfo(upgradeItemTableId);
                    exp = GetGradeExp(info);
                }
            }
            return Mathf.Max(expSum, 0);
        }

        /// <summary>
        /// Pets take their requirement from PetGradeTable by grade, and other items from
        /// ItemGradeTable by grade key and item type. Null info yields 0.
        /// </summary>
        private int GetGradeExp(ItemInfo info)
        {
            if (info == null)
            {
                return 0;
            }

            int needUpgradeExp = 0;
            if (info.Type == ItemType.Pet)
            {
                needUpgradeExp = PetGradeTable.GetExp(info.GetGradeKey().ItemGrade);
            }
            else
            {
                var itemGradeInfo = ItemGradeTable.GetGradeInfo(info.GetGradeKey());
                needUpgradeExp = itemGradeInfo.NeedUpgradeExp(info.Type);
            }

            return needUpgradeExp;
        }

        public float GetNextLevelRate(int additionalExp)
        {
            return this.Level + GetNextLevelRate(Exp + additionalExp, this.Level);
        }

        /// <summary>
        /// 현재 경험치를 가지고 최대경험치로 승급가능한지.
        /// </summary>
        /// <param name="isFullyUpgrade">승급 가능함.</param>
        public void GetUpgradeItemInfo(int additionalExp, out ItemInfo upgradeItemInfo, out int remainExp, out int upgradeCount, out bool isFullyUpgrade)
        {
            // Spends Exp plus additionalExp on successive grades while each requirement fits.
            // Example: Exp 50 plus 300 gives 350; the current grade needs 100, leaving 250 and one
            // upgrade; grade A needs 200, leaving 50 and two upgrades; A has no further upgrade,
            // so isFullyUpgrade is true and upgradeItemInfo stays at A. When a requirement exceeds
            // the remainder, the loop ends with upgradeItemInfo at that grade and remainExp
            // holding the leftover.
            upgradeItemInfo = ItemTable.GetItemInfo(ItemTableID);
            upgradeCount = 0;
            remainExp = additionalExp + Exp;
            isFullyUpgrade = false; //초기화
            // 승급에 필요한 경험치가 보유한 경험치 보다 큰지 확인
            for (int gradeExp = GetGradeExp(upgradeItemInfo); gradeExp <= remainExp; gradeExp = GetGradeExp(upgradeItemInfo))
            {
                //승급수 증가
                ++upgradeCount;
                //로컬 계산으로 남은 경험치 계산
                remainExp -= gradeExp;

                //최종 승급일때 승급아이템으로 갱신 못하게.
                if (upgradeItemInfo.UpgradeItemTableId == ItemTableID.Invalid)
                {
                    isFullyUpgrade = true;
                    break;
                }
                //다음 승급 아이템으로 갱신.
                upgradeItemInfo = ItemTable.GetItemInfo(upgradeItemInfo.UpgradeItemTableId);
            }
        }

        private float GetNextLevelRate(int levelUpExp, byte level)
		{
			return 0.0f;
        }

        /// <summary>
        /// Returns the grade as a number plus progress toward the next grade, capped at SS. Below
        /// SS, Exp divided by the requirement and clamped to 0..1 is added: grade value 2 with 50
        /// of 200 exp gives 2.25. At SS or above, progress counts as full and the cap applies.
        /// </summary>
        public float GetGradeDotExpPercent()
        {
            ItemGradeInfo itemGradeInfo = ItemGradeTable.GetGradeInfo(Info.GetGradeKey());
            float percent = 0f;

            if ((int)Info.Grade < (int)ItemGrade.SS)
            {
                percent = Mathf.Clamp01((float)Exp / (itemGradeInfo.NeedUpgradeExp(Info.Type)));
            }
            else
            {
                percent = 1f;
            }
            float noRestrictPercent = UIDefines.SystemGradeToInt(Info.Grade) + percent;
            return noRestrictPercent > UIDefines.SystemGradeToInt(GradeType.SS) ? UIDefines.SystemGradeToInt(GradeType.SS) : noRestrictPercent;
        }

        /// <summary>
        /// Depends on OwnerInfo, or on the player when OwnerInfo is null, so the result can change
        /// when that owner's level or class changes.
        /// </summary>
        public int GetValue()
        {
            return GetValueFromCreatureInfo(OwnerInfo);
        }

        /// <summary>
        /// A null owner falls back to the engine's PlayerInfo when that is set. The owner's level
        /// counts only if its class matches the item's class; otherwise level 1 is used. Heir
        /// weapon or defence gear takes its value from HeirEquipItemTable at that level. Heir items
        /// in other categories log an error and then, like all non-heir items, return Value.
        /// </summary>
        public int GetValueFromCreatureInfo(CreatureInfo owner = null)
        {
            if (owner == null && Assets.Script.Engine.Engine.Instance.PlayerInfo != null)
            {
                owner = Assets.Script.Engine.Engine.Instance.PlayerInfo;
            }

            var level = (owner != null && owner.ClassID == Info.ClassID.RawValue) ? owner.Level.RawValue : 1;

            if (Info.NativeCategory == ItemCategory.HeirEquip)
            {
                if (Info.Category == ItemCategory.WeaponGear || Info.Category == ItemCategory.DefenceGear)
                    return HeirEquipItemTable.GetValue(Info.ID, level);
                else
                    Debug.LogErrorFormat("계승장비이나 무기나 방어구가 아닙니다. {0} ({1})", Info.Name, Info.ID);
            }
            return Value;
        }

        /// <summary>
        /// A LimitID of -1 or a missing table entry means the item never expires here. Limit items
        /// expire once GetGameTimeSince passes the server time plus RemainSec, and LimitDays items
        /// once it passes the table's FinishDay. Any other limit type returns false.
        /// </summary>
        public bool IsExpired()
		{
			var info = ItemTable.GetItemInfo(ItemTableID);
			if (info != null && info.LimitID != -1)
			{
				switch(info.LimitInfo.Type)
				{
					case ELimitItemType.Limit:
						var finishTime = Util.GetServerTime().AddSeconds(RemainSec);
						if (Util.GetGameTimeSince() > finishTime)
						{
							return true;
						}
						break;

					case ELimitItemType.LimitDays:
						if (Util.GetGameTimeSince() > info.LimitInfo.FinishDay)
						{
							return true;
						}
						break;
                }

			}
			return false;
		}

        /// <summary>
        /// Two nulls are equal and one null alone is not; otherwise Equals compares IDs.
        /// ReferenceEquals is used so the null checks do not call back into this operator.
        /// </summary>
        public static bool operator ==(InventoryItem lhs, InventoryItem rhs)
        {
            if (ReferenceEquals(lhs, null) && ReferenceEquals(rhs, null))
                return true;
            else if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;

            return lhs.Equals(rhs);
        }

        public static bool operator !=(InventoryItem lhs, InventoryItem rhs)
        {
            return !(lhs == rhs);
        }
    }
}
