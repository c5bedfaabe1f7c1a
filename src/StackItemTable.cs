/*
 * Parses a comma-separated item table into StackItemInfo objects keyed by StackItemTableID and
 * answers lookups over them. For each row, Load derives two values before building the info: the
 * guide map list, by dropping -1 entries, and the option ID's category, from the item category.
 * Lookup by ID is a single dictionary hit. The queries by type, grade or category scan all values;
 * those returning one item give the first match in dictionary enumeration order, or null. Load
 * adds without clearing, so Clear must come before a reload.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine;
using Assets.Script.Common;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

public static class StackItemTable
{
    #region Member
    private const string _Name = "Name";
    private const string _Id = "Id";
    private const string _Icon_ID = "Icon_ID";
    private const string _StackItemCategory = "StackItemCategory";
    private const string _StackItemType = "StackItemType";
    private const string _Grade = "Grade";
    private const string _Region_ID = "Region_ID";
    private const string _UniqueOption_ID = "UniqueOption_ID";
    private const string _Price = "Price";
    private const string _AppendGold = "AppendGold";
    private const string _RemoveGold = "RemoveGold";
    private const string _UpgradeHonorPoint = "UpgradeHonorPoint";
    private const string _UpgradeStackItemTableID = "UpgradeStackItemTableID";
    private const string _GachaID = "GachaID";
    private const string _StageOptionTableID = "StageOptionTableID";
    private const string _ItemUpgradeEXP = "ItemUpgrade_Exp";
    private const string _ItemUpgradeGold = "ItemUpgrade_Gold";
    private const string _ItemChangeGold = "ChangeGold";
    private const string _ItemDesc = "Item_Desc";
    private const string _KingdomstineExp = "KingdomStoneExp";
    private const string _Produced_ID = "Produced_ID";
    private const string _Guide_MapID_1 = "Guide_MapID_1";
    private const string _Guide_MapID_2 = "Guide_MapID_2";
    private const string _Guide_MapID_3 = "Guide_MapID_3";
    private const string _GemPrice = "GemPrice";
    private const string _UpgradeGold = "UpgradeGold";
    private const string _ElementalUpgradeExp = "ElementalUpgrade_Exp";
    private const string _ElementalUpgredeGold = "ElementalUpgrade_Gold";
    private const string _Limit = "Limit";
    #endregion

    /// <summary>
    /// Builds a new array on each read, naming every column Load reads.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            return new string[] 
            {
                _Name,
                _Id,
                _Icon_ID,
                _StackItemCategory,
                _StackItemType,
                _Grade,
                _Region_ID,
                _UniqueOption_ID,
                _Price,
                _AppendGold,
                _RemoveGold,
                _UpgradeHonorPoint,
                _UpgradeStackItemTableID,
                _GachaID,
                _StageOptionTableID,
                _ItemUpgradeEXP,
                _ItemUpgradeGold,
                _ItemChangeGold,
                _ItemDesc,
                _KingdomstineExp,
                _Produced_ID,
                _Guide_MapID_1,
                _Guide_MapID_2,
                _Guide_MapID_3,
                _GemPrice,
                _UpgradeGold,
                _ElementalUpgradeExp,
                _ElementalUpgredeGold,
                _Limit,
            };
        }
    }

    private static readonly Dictionary<StackItemTableID, StackItemInfo> m_infos = new Dictionary<StackItemTableID, StackItemInfo>();
    
    public static void Load(System.IO.Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, ',');

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            var name = row.GetString(_Name);
            // The Id column becomes the dictionary key through StackItemTableID, which compares by
            // its integer value.
            var id = new StackItemTableID(row.GetInt(_Id));
            var iconID =  row.GetString(_Icon_ID);
            var category = row.GetEnum<StackItemCategory>(_StackItemCategory);
            var itemType = row.GetEnum<StackItemType>(_StackItemType);
            var grade = row.GetEnum<GradeType>(_Grade);
            var regionID = row.GetInt(_Region_ID);
            var optionID = row.GetInt(_UniqueOption_ID);
            var price = row.GetInt(_Price);
            var appendGold = row.GetInt(_AppendGold);
            var removeGold = row.GetInt(_RemoveGold);
            var upgradeHonorPoint = row.GetInt(_UpgradeHonorPoint);
            var upgradeStackItemTableId = row.GetInt(_UpgradeStackItemTableID);
            var gachaId = row.GetInt(_GachaID);
            var stageOptionTableId = row.GetInt(_StageOptionTableID);
            var exp = row.GetInt(_ItemUpgradeEXP);
            var gold = row.GetInt(_ItemUpgradeGold);
            var itemChangeGold = row.GetInt(_ItemChangeGold);
            var itemDesc = row.GetString(_ItemDesc);
            var kingdomstoneExp = row.GetInt(_KingdomstineExp);
            var producedId = row.GetInt(_Produced_ID);
            var gemPrise = row.GetInt(_GemPrice);
            var upgradeGold = row.GetInt(_UpgradeGold);
            var limitId = row.GetInt(_Limit);
            // Collapses the three guide map columns into one array. For example, 101, -1, 205
            // gives [101, 205].
            var guideMapIds = ConvertIntArr(row.GetInt(_Guide_MapID_1), row.GetInt(_Guide_MapID_2),row.GetInt(_Guide_MapID_3));
            var elementalExp =row.GetInt(_ElementalUpgradeExp);
            var elementalGold = row.GetInt(_ElementalUpgredeGold);
            
            // UniqueOption_ID is paired with the category chosen by GetOptionCategory. The same
            // number therefore yields a different OptionTableID for buff and potion items than for
            // other items.
            var info = new StackItemInfo(name, id, iconID, category, itemType, grade, regionID, new OptionTableID(GetOptionCategory(category), optionID), price, appendGold, removeGold, upgradeHonorPoint, upgradeStackItemTableId, gachaId, stageOptionTableId, exp, gold,itemChangeGold, itemDesc, kingdomstoneExp, producedId, guideMapIds, gemPrise,upgradeGold, elementalExp, elementalGold, limitId);

            // KeyCheck runs before Add with the table name and row index. Dictionary.Add itself
            // throws on a repeated ID, which also happens if Load runs twice without Clear.
            TableUtil.KeyCheck("StackItemTable", i, m_infos, info.ID);
            m_infos.Add(info.ID, info);
        }
    }

    /// <summary>
    /// Keeps every value except -1 and preserves input order. Three -1 values give an empty array,
    /// not null.
    /// </summary>
    private static int[] ConvertIntArr(params int[] ids)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < ids.Length; i++)
        {
            if(ids[i] != -1)
                list.Add(ids[i]);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Buff and Potion map to OptionCat.Stage, and every other category maps to OptionCat.Item.
    /// </summary>
    private static OptionTableID.OptionCat GetOptionCategory(StackItemCategory category)
    {
        if (category == StackItemCategory.Buff || category == StackItemCategory.Potion)
            return OptionTableID.OptionCat.Stage;
        else
            return OptionTableID.OptionCat.Item;
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public static StackItemInfo GetInfo(StackItemTableID id)
    {
        StackItemInfo result;
        return m_infos.TryGetValue(id, out result) ? result : null;
    }

    /// <summary>
    /// Copies the values to an array and returns the first item of this type in dictionary
    /// enumeration order, or null. When several items share the type, grade and ID play no part in
    /// which one comes back.
    /// </summary>
    public static StackItemInfo GetStackItemInfo(StackItemType itemType)
    {
        StackItemInfo result = null;
        var itemInfos = m_infos.Values.ToArray();
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i].StackItemType == itemType)
            {
                result = itemInfos[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns every item of the type in dictionary enumeration order, or an empty array when none
    /// match.
    /// </summary>
    public static StackItemInfo[] GetStackItemInfos(StackItemType itemType)
    {
        List<StackItemInfo> result = new List<StackItemInfo>();
        var itemInfos = m_infos.Values.ToArray();
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i].StackItemType == itemType)
            {
                result.Add(itemInfos[i]);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Chooses the material type by equipment category: Accessory gives KingdomMaterial, Costume
    /// gives CostumeSkein, Pet gives PetUpgradeMaterial, and any other category gives
    /// UpgradeMaterial. The result is sorted by grade.
    /// </summary>
    public static StackItemInfo[] GetDisassembleResultStackItemInfos(ItemCategory category)
    {
        switch (category)
        {
            case ItemCategory.Accessory:
                return GetStackItemInfosByGradeOrder(StackItemType.KingdomMaterial);
            case ItemCategory.Costume:
                return GetStackItemInfosByGradeOrder(StackItemType.CostumeSkein);
            case ItemCategory.Pet:
                return GetStackItemInfosByGradeOrder(StackItemType.PetUpgradeMaterial);
            default:
                return GetStackItemInfosByGradeOrder(StackItemType.UpgradeMaterial);
        }
    }

    /// <summary>
    /// Applies the same filter as GetStackItemInfos, then sorts by grade.
    /// </summary>
    public static StackItemInfo[] GetStackItemInfosByGradeOrder(StackItemType itemType)
    {
        List<StackItemInfo> result = new List<StackItemInfo>();
        var itemInfos = m_infos.Values.ToArray();
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i].StackItemType == itemType)
            {
                result.Add(itemInfos[i]);
            }
        }
        // Ascending by grade. Equal grades compare as equal, but the sort is unstable, so their
        // relative order is not fixed.
        result.Sort((x, y) => x.Grade > y.Grade ? 1 : (x.Grade < y.Grade ? -1 : 0));

        return result.ToArray();
    }

    public static StackItemInfo GetNextGradeItemInfo(GradeType grade, StackItemCategory category)
    {
        StackItemInfo result = null;
        // Adds one to the grade's underlying value, so a grade whose value is 2 looks for value 3.
        // The cast does not check that such a member exists. When no item of the category has that
        // grade, the method returns null.
        var nextGrade = (GradeType) (grade + 1);
        foreach (var itemInfo in m_infos)
        {
            if (itemInfo.Value.StackItemCategory == category)
            {
                if (itemInfo.Value.Grade == nextGrade)
                {
                    result = itemInfo.Value;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first item matching both type and grade in dictionary enumeration order, or
    /// null.
    /// </summary>
    public static StackItemInfo GetItemTypeAndGradeInfo(StackItemType stackItemType, GradeType grade)
    {
        StackItemInfo result = null;
        foreach (var itemInfo in m_infos)
        {
            if(itemInfo.Value.StackItemType == stackItemType && itemInfo.Value.Grade == grade)
            {
                result = itemInfo.Value;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Empties the ID map so that a following Load starts without duplicate keys.
    /// </summary>
    public static void Clear()
    {
        m_infos.Clear();
    }
}
