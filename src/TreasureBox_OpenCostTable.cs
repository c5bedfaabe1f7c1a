using System.Collections.Generic;
using System.IO;

/// <summary>
/// Level and gem price of each treasure box slot, keyed by slot number from 1.
/// </summary>
public static class TreasureBox_OpenCostTable
{
    private const string _Slot = "Slot";
    private const string _Box_Open_Level = "Box_Open_Level";
    private const string _Box_Open_Cost_Gem = "Box_Open_Cost_Gem";

    private static readonly Dictionary<int, TreasureBox_OpenCostInfo> m_elements = new Dictionary<int, TreasureBox_OpenCostInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _Slot, _Box_Open_Level, _Box_Open_Cost_Gem }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int slot = row.GetInt(_Slot);
            m_elements.Add(slot, new TreasureBox_OpenCostInfo(slot, row.GetInt(_Box_Open_Level), row.GetInt(_Box_Open_Cost_Gem)));
        }
    }

    /// <summary>
    /// Null for a slot with no row.
    /// </summary>
    public static TreasureBox_OpenCostInfo GetOpenCostInfo(int slot)
    {
        TreasureBox_OpenCostInfo info;
        return m_elements.TryGetValue(slot, out info) ? info : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
