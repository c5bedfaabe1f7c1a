using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;

/// <summary>
/// What an item gives when broken down, keyed by its disassemble id and level. Each row holds up to
/// ResultCount material slots, Result_TableID_1/Result_Count_1 and on; a slot whose table id is
/// empty or missing is -1.
/// </summary>
public static class DisassembleTable
{
    public const int ResultCount = 4;

    private const string _DisassembleID = "DisassembleID";
    private const string _Item_Level = "Item_Level";
    private const string _Result_TableID = "Result_TableID_";
    private const string _Result_Count = "Result_Count_";

    private static readonly Dictionary<DisassembleKey, DisassembleResultInfo[]> m_elements = new Dictionary<DisassembleKey, DisassembleResultInfo[]>();

    public static string[] ColumnNames
    {
        get
        {
            var names = new List<string> { _DisassembleID, _Item_Level };
            for (int i = 1; i <= ResultCount; i++)
            {
                names.Add(_Result_TableID + i);
                names.Add(_Result_Count + i);
            }
            return names.ToArray();
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            var key = new DisassembleKey(row.GetInt(_DisassembleID), new ItemLevel((sbyte)row.GetInt(_Item_Level)));
            var results = new DisassembleResultInfo[ResultCount];
            for (int slot = 0; slot < ResultCount; slot++)
            {
                results[slot] = new DisassembleResultInfo(row.SafeGetInt(_Result_TableID + (slot + 1), -1), row.SafeGetInt(_Result_Count + (slot + 1)));
            }
            m_elements.Add(key, results);
        }
    }

    /// <summary>
    /// An empty array when the item has no row, so it gives nothing.
    /// </summary>
    public static DisassembleResultInfo[] GetResultInfos(DisassembleKey key)
    {
        DisassembleResultInfo[] results;
        return m_elements.TryGetValue(key, out results) ? results : new DisassembleResultInfo[0];
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
