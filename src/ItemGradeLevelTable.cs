/*
 * Stores, in one static dictionary, the per-enhancement-level stat values read from a CSV table,
 * keyed by region, grade and item level. Load turns every row into a key and an ItemGradeLevelInfo
 * holding one int per item type. GetItemGradeLevelInfo looks a key up, and Clear empties the
 * store. Only Load fills the store and every caller shares it, so Load must run before any lookup,
 * and Clear must run before loading rows that are already present.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;

/// <summary>
/// The stat an item gains at each enhancement level, by region and grade, with one column per
/// item type.
/// </summary>
public static class ItemGradeLevelTable
{
    private const string _Region_ID = "Region_ID";
    private const string _Grade = "Grade";
    private const string _Item_Level = "Item_Level";
    private const string _Weapon = "Weapon";
    private const string _Armor = "Armor";
    private const string _Boots = "Boots";
    private const string _Glove = "Glove";
    private const string _Helmet = "Helmet";
    private const string _Necklace = "Necklace";
    private const string _Ring = "Ring";
    private const string _Cloak = "Cloak";
    private const string _Belt = "Belt";
    private const string _Bracelet = "Bracelet";
    private const string _CostumeArmor = "CostumeArmor";
    private const string _CostumeUnderwear = "CostumeUnderwear";
    private const string _CostumeWeapon = "CostumeWeapon";

    /// <summary>
    /// Shared by every caller. Load adds to it, and Clear is the only way to remove entries.
    /// </summary>
    private static readonly Dictionary<ItemGradeLevelKey, ItemGradeLevelInfo> m_elements = new Dictionary<ItemGradeLevelKey, ItemGradeLevelInfo>();

    /// <summary>
    /// Builds a new array on every read, so a caller can change the returned array without
    /// affecting the table. The order follows the constants, with the three key columns first.
    /// </summary>
    public static string[] ColumnNames
    {
        get { return new[] { _Region_ID, _Grade, _Item_Level, _Weapon, _Armor, _Boots, _Glove, _Helmet, _Necklace, _Ring, _Cloak, _Belt, _Bracelet, _CostumeArmor, _CostumeUnderwear, _CostumeWeapon }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            // The key columns go through GetInt and GetEnum, and the value columns through
            // SafeGetInt. The level is cast to byte, which keeps only the low eight bits in the
            // default unchecked context, so a level of 300 would become 44.
            var key = new ItemGradeLevelKey(row.GetInt(_Region_ID), row.GetEnum<GradeType>(_Grade), (byte)row.GetInt(_Item_Level));
            var info = new ItemGradeLevelInfo
            {
                WeaponValue = row.SafeGetInt(_Weapon),
                ArmorValue = row.SafeGetInt(_Armor),
                BootsValue = row.SafeGetInt(_Boots),
                GloveValue = row.SafeGetInt(_Glove),
                HelmetValue = row.SafeGetInt(_Helmet),
                NecklaceValue = row.SafeGetInt(_Necklace),
                RingValue = row.SafeGetInt(_Ring),
                CloakValue = row.SafeGetInt(_Cloak),
                BeltValue = row.SafeGetInt(_Belt),
                BraceletValue = row.SafeGetInt(_Bracelet),
                CostumeArmorValue = row.SafeGetInt(_CostumeArmor),
                CostumeUnderwearValue = row.SafeGetInt(_CostumeUnderwear),
                CostumeWeaponValue = row.SafeGetInt(_CostumeWeapon),
            };
            // Dictionary.Add throws ArgumentException on a key already present. A repeated region,
            // grade and level, or a second Load without Clear, stops the loop at that row, and the
            // rows before it stay added.
            m_elements.Add(key, info);
        }
    }

    /// <summary>
    /// Null when the table has no row for the key.
    /// </summary>
    public static ItemGradeLevelInfo GetItemGradeLevelInfo(ItemGradeLevelKey key)
    {
        ItemGradeLevelInfo info;
        return m_elements.TryGetValue(key, out info) ? info : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    /// <summary>
    /// One field per value column. A new column needs a constant, an entry in ColumnNames, a field
    /// here and a line in Load.
    /// </summary>
    public class ItemGradeLevelInfo
    {
        public int WeaponValue;
        public int ArmorValue;
        public int BootsValue;
        public int GloveValue;
        public int HelmetValue;
        public int NecklaceValue;
        public int RingValue;
        public int CloakValue;
        public int BeltValue;
        public int BraceletValue;
        public int CostumeArmorValue;
        public int CostumeUnderwearValue;
        public int CostumeWeaponValue;
    }
}
