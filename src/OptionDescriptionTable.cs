/*
 * Maps an item type, grade, region and option prefix type to a list of dynamic value ids read from
 * CSV. Load builds an InfoKey for each row and stores an Info holding the eight DynamicValueID
 * columns with -1 entries removed. Both Get overloads build the same kind of key and return null
 * when nothing matches. Lookups depend on InfoKey's Equals and GetHashCode, which the dictionary
 * calls.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class OptionDescriptionTable
{
    /// <summary>
    /// Composite dictionary key whose equality compares all four fields.
    /// </summary>
    private class InfoKey
    {
        private readonly ItemType ItemType;
        private readonly GradeType Grade;
        private readonly int RegionID;
        private readonly DynamicOptionPrefixType PrefixType;

        public InfoKey(ItemType itemType, GradeType itemgrade, int regionId, DynamicOptionPrefixType prefixType)
        {
            ItemType = itemType;
            Grade = itemgrade;
            RegionID = regionId;
            PrefixType = prefixType;
        }

        public override int GetHashCode()
        {
            // The prefix type is left out of the hash, so keys that differ only in prefix share a
            // hash and are told apart by Equals. XOR also lets other combinations collide: for
            // example, values 1, 2, 0 and 3, 0, 0 both hash to 3.
            return (int) ItemType ^ (int) Grade ^ RegionID;
        }

        public override bool Equals(object obj)
        {
            // The cast assumes obj is an InfoKey, which holds for the dictionary's own
            // comparisons.
            InfoKey key = (InfoKey) obj;
            return ItemType == key.ItemType && Grade == key.Grade && RegionID == key.RegionID && PrefixType == key.PrefixType;
        }
    }

    public class Info
    {
        /// <summary>
        /// Ids in column order, with -1 entries removed.
        /// </summary>
        public int[] DynamicValueIDs;

        public Info(int valueId0, int valueId1, int valueId2, int valueId3, int valueId4, int valueId5, int valueId6, int valueId7)
        {
            // For example, 10, -1, 12 followed by five -1 values gives [10, 12].
            DynamicValueIDs = GetDynamicValueIds(valueId0, valueId1, valueId2, valueId3, valueId4, valueId5, valueId6, valueId7);
        }

        private int[] GetDynamicValueIds(params int[] ids)
        {
            List<int> dynamicValueIds = new List<int>();
            for (int index = 0; index < ids.Length; index++)
            {
                if (ids[index] != -1) dynamicValueIds.Add(ids[index]);
            }
            return dynamicValueIds.ToArray();
        }
    }

    private const string _ItemType = "ItemType";
    private const string _Grade = "Grade";
    private const string _Region_ID = "Region_ID";
    private const string _MagicOption_Type = "MagicOption_Type";
    private const string _DynamicValueID0 = "DynamicValueID0";
    private const string _DynamicValueID1 = "DynamicValueID1";
    private const string _DynamicValueID2 = "DynamicValueID2";
    private const string _DynamicValueID3 = "DynamicValueID3";
    private const string _DynamicValueID4 = "DynamicValueID4";
    private const string _DynamicValueID5 = "DynamicValueID5";
    private const string _DynamicValueID6 = "DynamicValueID6";
    private const string _DynamicValueID7 = "DynamicValueID7";
    private static readonly Dictionary<InfoKey, Info> m_elements = new Dictionary<InfoKey, Info>();

    public static string[] ColumnNames
    {
        get
        {
            return new[] { _ItemType, _Grade, _Region_ID, _MagicOption_Type, _DynamicValueID0, _DynamicValueID1, _DynamicValueID2, _DynamicValueID3, _DynamicValueID4, _DynamicValueID5, _DynamicValueID6, _DynamicValueID7 };
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);
            InfoKey infoKey = new InfoKey(row.GetEnum<ItemType>(_ItemType), row.GetEnum<GradeType>(_Grade), row.GetInt(_Region_ID), row.GetEnum<DynamicOptionPrefixType>(_MagicOption_Type));
            Info info = new Info(row.GetInt(_DynamicValueID0), row.GetInt(_DynamicValueID1), row.GetInt(_DynamicValueID2), row.GetInt(_DynamicValueID3), row.GetInt(_DynamicValueID4), row.GetInt(_DynamicValueID5), row.GetInt(_DynamicValueID6), row.GetInt(_DynamicValueID7));
            // Add throws when two rows share all four key parts.
            m_elements.Add(infoKey, info);
        }
    }

    public static Info Get(ItemInfo itemInfo, DynamicOptionPrefixType prefixType)
    {
        // A null item returns null instead of throwing.
        if (itemInfo == null) return null;

        ItemType itemType = itemInfo.Type;
        GradeType grade = itemInfo.Grade;
        int regionId = itemInfo.RegionID;
        
        InfoKey key = new InfoKey(itemType, grade, regionId, prefixType);

        Info info;
        if (!m_elements.TryGetValue(key, out info))
            return null;

        return info;
    }

    /// <summary>
    /// The same lookup, for callers that have the four parts but no ItemInfo.
    /// </summary>
    public static Info Get(ItemType itemType, GradeType itemGrade, int regionId, DynamicOptionPrefixType prefixType)
    {
        ItemType type = itemType;
        GradeType grade = itemGrade;
        int regionID = regionId;

        InfoKey key = new InfoKey(type, grade, regionID, prefixType);

        Info info;
        if (!m_elements.TryGetValue(key, out info))
            return null;

        return info;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
