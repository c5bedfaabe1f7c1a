/*
 * Reads rows naming an item type, grade, region and a count of magic option columns into a static
 * list. Get returns the first row that matches all three keys. The class derives from
 * MonoBehaviour but uses only static members.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class OptionChoiceTable : MonoBehaviour
{
    private const string _ItemType = "ItemType";
    private const string _Grade = "Grade";
    private const string _Region_ID = "Region_ID";
    private const string _Count = "Count";
    /// <summary>
    /// Format pattern in which {0} becomes a zero-based index, giving MagicOption_Type0,
    /// MagicOption_Type1 and so on.
    /// </summary>
    private const string _MagicOption_Type = "MagicOption_Type{0}";

    private static readonly List<OptionChoiceInfo> m_elements = new List<OptionChoiceInfo>();

    public static string[] ColumnNames
    {
        get
        {
            // Lists the unexpanded pattern, not the numbered column names that Load actually
            // reads.
            return new[] { _ItemType, _Grade, _Region_ID, _Count, _MagicOption_Type };
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);
            // Count sets how many MagicOption_Type columns are read for this row.
            int count = row.GetInt(_Count);
            OptionChoiceInfo element = new OptionChoiceInfo(row.GetEnum<ItemType>(_ItemType), row.GetEnum<GradeType>(_Grade), row.GetInt(_Region_ID), GetDynamicOptionPrefixTypes(row, count));
            m_elements.Add(element);
        }
    }

    public static DynamicOptionPrefixType[] GetDynamicOptionPrefixTypes(CSVRow row, int count)
    {
        List<DynamicOptionPrefixType> dynamicOptionPrefixTypes = new List<DynamicOptionPrefixType>();
        // A count of 3 reads MagicOption_Type0 through MagicOption_Type2; a count of 0 or below
        // yields an empty array.
        for (int index = 0; index < count; index++)
        {
            string tempstring = string.Format( _MagicOption_Type, index);

            dynamicOptionPrefixTypes.Add(row.GetEnum<DynamicOptionPrefixType>(tempstring));
        }
        return dynamicOptionPrefixTypes.ToArray();
    }

    public static OptionChoiceInfo Get(ItemType itemType, GradeType grade, int regionID)
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            if (m_elements[i].ItemType == itemType && m_elements[i].Grade == grade && m_elements[i].RegionID == regionID)
            {
                return m_elements[i];
            }
        }
        // Returns null when no row matches. A later row with the same three keys is never
        // returned.
        return null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
