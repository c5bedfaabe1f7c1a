/*
 * Reads the costume level CSV into a static dictionary keyed by Item_Level, builds one
 * CostumeLevelInfo per row, and serves lookups by level. Clear empties the dictionary so that Load
 * can run again.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// Costume enhancement costs and rates keyed by the costume's current level. The columns are named
/// as in the item level table.
/// </summary>
public static class CostumeLevelTable
{
    private const string _Item_Level = "Item_Level";
    private const string _Success_Rate = "Success_Rate";
    private const string _BlessSuccess_Rate = "Bless_Success_Rate";
    private const string _BlessSuccess_Rate2 = "Bless2_Success_Rate";
    private const string _Need_Material_1_Count = "Need_Material_1_Count";
    private const string _NeedM2_Type = "NeedM2_Type";
    private const string _NeedM2_Type_Grade = "NeedM2_Type_Grade";
    private const string _Need_Material_2_Count = "Need_Material_2_Count";

    private static readonly Dictionary<int, CostumeLevelInfo> m_elements = new Dictionary<int, CostumeLevelInfo>();

    public static string[] ColumnNames
    {
        // Returns a new array on each call, in the same order Load reads the columns.
        get { return new[] { _Item_Level, _Success_Rate, _BlessSuccess_Rate, _BlessSuccess_Rate2, _Need_Material_1_Count, _NeedM2_Type, _NeedM2_Type_Grade, _Need_Material_2_Count }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            // Dictionary.Add throws on a level already present, so a file with a repeated level,
            // or a second Load without Clear, fails partway with the earlier rows kept.
            m_elements.Add(row.GetInt(_Item_Level), new CostumeLevelInfo(row.GetInt(_Success_Rate), row.GetInt(_BlessSuccess_Rate), row.GetInt(_BlessSuccess_Rate2),
                row.GetInt(_Need_Material_1_Count), row.GetEnum<StackItemType>(_NeedM2_Type), row.GetEnum<GradeType>(_NeedM2_Type_Grade), row.GetInt(_Need_Material_2_Count)));
        }
    }

    /// <summary>
    /// Null for a level with no row.
    /// </summary>
    public static CostumeLevelInfo Get(int level)
    {
        CostumeLevelInfo info;
        return m_elements.TryGetValue(level, out info) ? info : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
