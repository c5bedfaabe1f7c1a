using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;

/// <summary>
/// The abyss dungeon pass rewards, one row per step in the order the steps are reached.
/// </summary>
public static class StrategyRewardTable
{
    private const string _Step = "Step";
    private const string _Gold = "Gold";
    private const string _Gem = "Gem";
    private const string _Pack_0 = "Pack_0";
    private const string _Pack_1 = "Pack_1";

    private static readonly SortedDictionary<int, StrategyRewardInfo> m_elements = new SortedDictionary<int, StrategyRewardInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _Step, _Gold, _Gem, _Pack_0, _Pack_1 }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            m_elements.Add(row.GetInt(_Step), new StrategyRewardInfo(new Gold(row.SafeGetInt(_Gold)), new Gem(row.SafeGetInt(_Gem)),
                row.SafeGetInt(_Pack_0), row.SafeGetInt(_Pack_1)));
        }
    }

    /// <summary>
    /// Every step in order; an empty array when nothing is loaded.
    /// </summary>
    public static StrategyRewardInfo[] GetInfos()
    {
        var infos = new StrategyRewardInfo[m_elements.Count];
        m_elements.Values.CopyTo(infos, 0);
        return infos;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
