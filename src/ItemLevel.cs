using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// Key for the enhancement table. Equality and hashing use only RegionID and ItemLevel, so two rows
/// that differ only in ItemGrade are treated as the same key.
/// </summary>
public class ItemLevelKey
{
    public ItemLevelKey(int regionID, byte itemLevel, GradeType itemGrade)
    {
        RegionID = regionID;
	    ItemLevel = itemLevel;
        ItemGrade = itemGrade;
    }

    public int RegionID { get; private set; }
	public byte ItemLevel { get; private set; }
    public GradeType ItemGrade { get; private set; }

    /// <summary>
    /// ItemGrade is deliberately left out, which keeps this consistent with GetHashCode.
    /// </summary>
    protected bool Equals(ItemLevelKey other)
    {
        return RegionID == other.RegionID && ItemLevel == other.ItemLevel;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Exact type match, so a derived key never equals a base key with the same fields.
        if (obj.GetType() != GetType()) return false;
        return Equals((ItemLevelKey)obj);
    }

    public override int GetHashCode()
    {
        // Example: region 2, level 5 gives (2 * 397) ^ 5 = 794 ^ 5 = 799.
        var hash = RegionID;
        hash = (hash * 397) ^ ItemLevel.GetHashCode();
        return hash;
    }

    public override string ToString()
    {
        return string.Format("Region {0}, Level {1}", RegionID, ItemLevel);
    }
}

/// <summary>
/// Static enhancement table keyed by region and item level. It has to be loaded before any lookup
/// is made.
/// </summary>
public static class ItemLevelTable
{
    private const string _Region_ID = "Region_ID";
    private const string _Item_Level = "Item_Level";
    private const string _Success_Rate = "Success_Rate";
    private const string _BlessSuccess_Rate = "Bless_Success_Rate";
    private const string _BlessSuccess_Rate2 = "Bless2_Success_Rate";
    private const string _Need_Levelup_Gold = "Need_Levelup_Gold";
    private const string _Add_Item_Price = "Add_Item_Price";
    private const string _Need_Material_1_Count = "Need_Material_1_Count";
    private const string _NeedM2_Type = "NeedM2_Type";
    private const string _NeedM2_Type_Grade = "NeedM2_Type_Grade";
    private const string _Need_Material_2_Count = "Need_Material_2_Count";
    private const string _KingdomStoneExp = "KingdomStoneExp";
    private const string _LevelDown_Rate = "LevelDown_Rate";
    private const string _W_Success_Rate = "W_Success_Rate";
    private const string _W_Bless_Success_Rate = "W_Bless_Success_Rate";
    private const string _W_Bless2_Success_Rate = "W_Bless2_Success_Rate";

    private static readonly Dictionary<ItemLevelKey, ItemLevelInfo> m_items = new Dictionary<ItemLevelKey, ItemLevelInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _Region_ID, _Item_Level, _Success_Rate, _BlessSuccess_Rate, _BlessSuccess_Rate2, _Need_Levelup_Gold, _Add_Item_Price, _Need_Material_1_Count, _NeedM2_Type, _NeedM2_Type_Grade, _Need_Material_2_Count, _KingdomStoneExp, _LevelDown_Rate, _W_Success_Rate, _W_Bless_Success_Rate, _W_Bless2_Success_Rate }; }
    }

    public static void Load(Stream stream)
    {
        var data = CSVLoader.Load(stream, ',');

        for (int rowIndex = 0; rowIndex < data.RowCount; rowIndex++)
        {
            var row = data.GetRow(rowIndex);

            // The grade is stored on the key but plays no part in equality. A second row for the
            // same region and level with a different grade therefore collides.
            var key = new ItemLevelKey(row.GetInt(_Region_ID), (byte)row.GetInt(_Item_Level), row.GetEnum<GradeType>(_NeedM2_Type_Grade));
            var value = new ItemLevelInfo(row.GetInt(_Success_Rate), row.GetInt(_BlessSuccess_Rate), row.GetInt(_BlessSuccess_Rate2),
                    row.GetInt(_Need_Levelup_Gold), row.GetInt(_Add_Item_Price), row.GetInt(_Need_Material_1_Count),
                    row.GetEnum<StackItemType>(_NeedM2_Type), row.GetEnum<GradeType>(_NeedM2_Type_Grade), row.GetInt(_Need_Material_2_Count),
                    row.GetInt(_KingdomStoneExp), row.GetInt(_LevelDown_Rate)
                    , row.GetInt(_W_Success_Rate), row.GetInt(_W_Bless_Success_Rate), row.GetInt(_W_Bless2_Success_Rate));
            // Add throws on a duplicate region and level. Call Load again only after Clear, or the
            // first row it re-reads will throw.
            m_items.Add(key, value);
        }
    }

    /// <summary>
    /// Returns null when the region and level pair was never loaded.
    /// </summary>
    public static ItemLevelInfo GetItemLevelInfo(ItemLevelKey id)
    {
        ItemLevelInfo itemLevelInfo;
        if (!m_items.TryGetValue(id, out itemLevelInfo))
        {
            return null;
        }

        return itemLevelInfo;
    }

    public static void Clear()
    {
        m_items.Clear();
    }

    /// <summary>
    /// Returns the item level of the first matching entry in dictionary enumeration order, which is
    /// not guaranteed to be the lowest level. Returns 0 when the region has no row that needs
    /// material 2.
    /// </summary>
    public static int GetFirstNeedMaterial2Count(int regionId)
    {
        foreach (var pair in m_items)
        {
            if (pair.Key.RegionID == regionId && pair.Value.NeedMaterial2Count > 0)
            {
                return pair.Key.ItemLevel;
            }
        }

        return 0;
    }

    /// <summary>
    /// Like the method above, the match is the first in enumeration order, not necessarily the
    /// lowest level. Returns 0 when no level in the region can drop down.
    /// </summary>
    public static int GetFirstLevelDownRate(int regionId)
    {
        foreach (var pair in m_items)
        {
            if (pair.Key.RegionID == regionId && pair.Value.LevelDownRate > 0)
            {
                return pair.Key.ItemLevel;
            }
        }

        return 0;
    }

}
