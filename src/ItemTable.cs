/*
 * Loads the item table from comma-separated rows into a static lookup keyed by ItemTableID, and
 * answers queries over it. Load reads each row through CSVLoader and checks the row's option ID
 * against OptionTable. It then builds an ItemInfo, stores it in m_items and records the row's
 * required level for its item category. Name, icon and description strings are gathered in three
 * StringIndexer instances and published as static arrays only after the last row succeeds. Clear
 * resets all of this state, and it must run before a second Load because a repeated ID makes the
 * dictionary insert throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public static class ItemTable
{
	#region Attributes

	/// <summary>
	/// Each constant is a CSV header that Load looks up by name on every row.
	/// </summary>
	const string _Name = "Name";
	const string _Id = "Id";
	const string _Icon_ID = "Icon_ID";
	const string _Parts_ID = "Parts_ID";
	const string _ItemType = "ItemType";
    const string _ItemEffectType = "ItemEffectType";
	const string _Grade = "Grade";
	const string _Region_ID = "Region_ID";
	const string _AttackSpeed = "AttackSpeed";
	const string _AttackStability = "AttackStability";
	const string _UniqueOption_ID = "UniqueOption_ID";
	const string _Class_ID = "Class_ID";
	const string _Require_Lv = "Require_Lv";
	const string _Price = "Price";
	const string _Levelup = "Levelup";
	const string _Upgrade_ItemID = "Upgrade_ItemID";
	const string _LevelSection0EffectID = "LevelSection0EffectID";
	const string _LevelSection1EffectID = "LevelSection1EffectID";
	const string _LevelSection2EffectID = "LevelSection2EffectID";
	const string _LevelSection3EffectID = "LevelSection3EffectID";
	const string _LevelSection0EffectID_1 = "LevelSection0EffectID_1";
	const string _LevelSection1EffectID_1 = "LevelSection1EffectID_1";
	const string _LevelSection2EffectID_1 = "LevelSection2EffectID_1";
	const string _LevelSection3EffectID_1 = "LevelSection3EffectID_1";
	const string _MinValue = "MinValue";
	const string _MaxValue = "MaxValue";
	const string _DisassembleID = "DisassembleID";
	const string _KingdomStoneID = "KingdomStoneID";
	const string _Produced_Group_ID = "Produced_Group_ID";
	const string _Elite_Prefix_Index = "Elite_Prefix_Index";
	const string _ItemDesc = "Item_Desc";
	const string _PetKindType = "Pet_Kind";
	const string _PetGachaTableID = "Pet_Upgrade_GachaID";
	const string _PetIngameModel = "Pet_IngameModel";
	const string _ItemCategory = "ItemCategory";
	const string _Medium_MinValue = "Medium_MinValue";
	const string _High_MinValue = "High_MinValue";
	const string _SuperHigh_MinValue = "SuperHigh_MinValue";
	const string _UltraHigh_MinValue = "UltraHigh_MinValue";
	const string _SelectAccCheck = "SelectAccCheck";
	const string _LimitID = "Limit";

	#endregion

	#region Methods
	/// <summary>
	/// Builds a new array on every access, so a caller can change the result without affecting
	/// later reads.
	/// </summary>
	public static string[] ColumnNames
	{
		get
		{
			return new[] {
			_Name,
			_Id,
			_Icon_ID,
			_Parts_ID,
			_ItemType,
			_ItemEffectType,
			_Grade,
			_Region_ID,
			_AttackSpeed,
			_AttackStability,
			_UniqueOption_ID,
			_Class_ID,
			_Require_Lv,
			_Price,
			_Levelup,
			_Upgrade_ItemID,
			_LevelSection0EffectID,
			_LevelSection1EffectID,
			_LevelSection2EffectID,
			_LevelSection3EffectID,
			_LevelSection0EffectID_1,
			_LevelSection1EffectID_1,
			_LevelSection2EffectID_1,
			_LevelSection3EffectID_1,
			_MinValue,
			_MaxValue,
			_DisassembleID,
			_KingdomStoneID,
			_Produced_Group_ID,
			_Elite_Prefix_Index,
			_ItemDesc,
			_PetKindType,
			_PetIngameModel,
			_ItemCategory,
			_Medium_MinValue,
			_High_MinValue,
			_SuperHigh_MinValue,
			_UltraHigh_MinValue,
			_SelectAccCheck,
			_LimitID
			};
		}
	}

	/// <summary>
	/// Rows are handled in file order. An exception from any row stops the load with the earlier
	/// rows already in m_items and the three string arrays not yet replaced.
	/// </summary>
	public static void Load(Stream stream)
	{
		var csvData = CSVLoader.Load(stream, ',');

		// Each indexer collects one kind of string. The value its Add returns is what ItemInfo
		// receives in place of the raw text, and ToArray at the end turns each collection into the
		// published array.
		var nameStrings = new StringIndexer();
		var iconStrings = new StringIndexer();
		var descStrings = new StringIndexer();

		for (var i = 0; i < csvData.RowCount; ++i)
		{
			var row = csvData.GetRow(i);

            var type = row.GetEnum<ItemType>(_ItemType);
            var requireLevel = row.GetInt(_Require_Lv);
            var itemCategory = row.GetEnum<ItemCategory>(_ItemCategory);
			// An option ID other than OptionTableID.Invalid must resolve through OptionTable, so
			// option data has to be loaded before this table or CheckItemOptionID throws.
			var optionID = OptionTableID.ParseItemOption(row.GetString(_UniqueOption_ID));
			CheckItemOptionID(optionID);
            PetExtention petExtention = null;
            // The pet columns are read only for pet rows, and every other item gets a null
            // extension.
            if (type == ItemType.Pet)
            {
                petExtention = LoadPetExtention(row);
            }


            // ItemEffectType and the eight level-section effect IDs fall back to -1 through
            // SafeGetInt. Levelup becomes true only when its cell is exactly 1, so 0 or 2 both
            // give false.
            var itemInfo = new ItemInfo(
                nameStrings.Add(row.GetString(_Name)),
                new ItemTableID(row.GetInt(_Id)),
                iconStrings.Add(row.GetString(_Icon_ID)),
                new PartsTableID(row.GetInt(_Parts_ID)),
                type,
                row.SafeGetInt(_ItemEffectType, -1),
                row.GetEnum<GradeType>(_Grade),
                row.GetInt(_Region_ID),
                row.GetEnum<ItemAttackSpeed>(_AttackSpeed),
                row.GetInt(_AttackStability),
                optionID,
                new ClassID(row.GetInt(_Class_ID)),
                requireLevel,
                row.GetInt(_Price),
                row.GetInt(_Levelup) == 1,
                new ItemTableID(row.GetInt(_Upgrade_ItemID)),
				new EffectTableID(row.SafeGetInt(_LevelSection0EffectID, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection1EffectID, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection2EffectID, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection3EffectID, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection0EffectID_1, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection1EffectID_1, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection2EffectID_1, -1)),
				new EffectTableID(row.SafeGetInt(_LevelSection3EffectID_1, -1)),
                row.GetInt(_MinValue),
                row.GetInt(_MaxValue),
                row.GetInt(_DisassembleID),
				row.GetInt(_KingdomStoneID),
                GetIntArr(row.GetString(_Produced_Group_ID)),
                row.GetInt(_Elite_Prefix_Index),
                descStrings.Add(row.GetString(_ItemDesc)),
                petExtention,
                itemCategory,
                row.GetInt(_Medium_MinValue),
                row.GetInt(_High_MinValue),
                row.GetInt(_SuperHigh_MinValue),
                row.GetInt(_UltraHigh_MinValue),
				row.GetInt(_SelectAccCheck),
				row.GetInt(_LimitID)
                );

			// Dictionary.Add throws on a repeated Id, which is matched through ItemTableID's value
			// equality.
			m_items.Add(itemInfo.ID, itemInfo);
            // Levels are grouped by the category derived from the item type, not by the
            // ItemCategory column read above.
            SetItemLevelGrade(type.GetItemCategory(), requireLevel);
		}

		// These are assigned only after the loop, so all three arrays are replaced together once
		// every row has loaded.
		m_nameStrings = nameStrings.ToArray();
		m_iconStrings = iconStrings.ToArray();
        m_itemDescString = descStrings.ToArray();
	}

    #region ItemLevelGrade
    /// <summary>
    /// key = 아이템 카테고리
    /// value = 아이템 레벨들.
    /// </summary>
    private static readonly Dictionary<ItemCategory, List<int>> m_itemLevelGrade = new Dictionary<ItemCategory, List<int>>();
    /// <param name="category">무기 방어구 펫</param>
    private static void SetItemLevelGrade(ItemCategory category, int requireLevel)
    {
        // Keeps the distinct positive required levels for each category in first-seen order;
        // levels 10, 10, 0, 20 give [10, 20]. A category whose first level is zero or negative
        // still gets an entry, with an empty list.
        List<int> array;
        if (m_itemLevelGrade.TryGetValue(category, out array))
        {
            var no = true;
            for (var i = 0; i < array.Count; i++)
            {
                if (array[i] == requireLevel)
                {
                    no = false;
                    break;
                }
            }
            if (no && requireLevel > 0)
            {
                array.Add(requireLevel);
            }
        }
        else
        {
            array = new List<int>();
            if (requireLevel > 0)
            {
                array.Add(requireLevel);
            }
            m_itemLevelGrade.Add(category, array);
        }
    }
    /// <summary>
    /// Returns a copy of the category's levels, or an empty array when no item of that category was
    /// loaded.
    /// </summary>
    public static int[] GetItemRequireLevels(ItemCategory category)
    {
        List<int> array;
        if (m_itemLevelGrade.TryGetValue(category, out array))
        {
            return array.ToArray();
        }
        return new int[0];
    }
    #endregion

    /// <summary>
    /// Reads the three pet columns. Load calls this only for rows whose ItemType is Pet.
    /// </summary>
    private static PetExtention LoadPetExtention(CSVRow row)
    {
        // Pet Type
        var petType = row.GetEnum<PetType>(_PetKindType);
        var gachaTableID = row.GetLong(_PetGachaTableID);
        var petModel = row.GetString(_PetIngameModel);

        return new PetExtention(petType, gachaTableID, petModel);
    }

	/// <summary>
	/// Splits on commas and converts each part, so "3,7" gives [3, 7]. A blank cell or any
	/// non-numeric part makes Convert.ToInt32 throw, which fails the whole load.
	/// </summary>
	private static int[] GetIntArr(string str)
	{
		var array = new List<int>();
		var numberStrs = str.Split(',');
		for (var i = 0; i < numberStrs.Length; i++)
		{
			array.Add(Convert.ToInt32(numberStrs[i]));
		}
		return array.ToArray();
	}

	/// <summary>
	/// Invalid means the row has no option, so it passes. Any other ID that OptionTable cannot find
	/// stops the load with an exception.
	/// </summary>
	private static void CheckItemOptionID(OptionTableID optionID)
	{
		if (optionID == OptionTableID.Invalid)
		{
			return;
		}
		if (OptionTable.GetInfo(optionID) == null)
		{
			throw new Exception("Cannot find Option : " + optionID);
		}
	}

    /// <summary>
    /// An unknown ID logs an error through Unity's debug log and returns null instead of throwing,
    /// so callers must check the result.
    /// </summary>
    public static ItemInfo GetItemInfo(ItemTableID id)
    {
        ItemInfo itemInfo;
        if (!m_items.TryGetValue(id, out itemInfo))
        {
			UnityEngine.Debug.LogError("Can not Find Item. ItemTableID: " + id);
			return null;
        }
		return itemInfo;
    }

	/// <summary>
	/// type과 grade는 모두 일치해야 한다.
	/// </summary>
	public static List<ItemInfo> GetItemList(ItemType type, GradeType grade)
	{
		// Scans every item. An item qualifies only if its type and grade both match, its
		// description is not empty and its SelectAccCheck is exactly 1.
		var itemList = new List<ItemInfo>();
		foreach (var item in m_items)
		{
			if (item.Value.Type == type
				&& item.Value.Grade == grade
				&& item.Value.ItemDesc != string.Empty
				&& item.Value.SelectAccCheck == 1)
			{
				itemList.Add(item.Value);
			}
		}
		return itemList;
	}

	/// <summary>
	/// Returns a new list, so adding or removing entries does not touch the table, but the ItemInfo
	/// objects themselves are shared.
	/// </summary>
	public static List<ItemInfo> GetAllItemList()
	{
		return new List<ItemInfo>(m_items.Values);
	}

	/// <summary>
	/// Resets the items and the per-category levels, and leaves the string arrays null until the
	/// next Load.
	/// </summary>
	public static void Clear()
	{
		m_items.Clear();
		m_itemLevelGrade.Clear();

		m_nameStrings = null;
		m_iconStrings = null;
        m_itemDescString = null;
	}

	#endregion

	#region Attributes
	/// <summary>
	/// Keyed by each row's Id column. Only Load fills it and only Clear empties it.
	/// </summary>
	static readonly Dictionary<ItemTableID, ItemInfo> m_items = new Dictionary<ItemTableID, ItemInfo>();
	/// <summary>
	/// Taken from the name indexer at the end of Load. It is null before the first load and after
	/// Clear, and the icon and description arrays below follow the same rule.
	/// </summary>
	public static string[] m_nameStrings;
	public static string[] m_iconStrings;
    public static string[] m_itemDescString;
	#endregion
}
