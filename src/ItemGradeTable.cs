using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;

/// <summary>
/// Upgrade exp and option change prices by item region and grade. W_NeedUpgradeExp is the exp a
/// weapon needs; when the cell is empty weapons need NeedUpgradeExp like the rest.
/// </summary>
public static class ItemGradeTable
{
    private const string _Region_ID = "Region_ID";
    private const string _Grade = "Grade";
    private const string _NeedUpgradeExp = "NeedUpgradeExp";
    private const string _W_NeedUpgradeExp = "W_NeedUpgradeExp";
    private const string _Need_SelectOptionChangeGem = "Need_SelectOptionChangeGem";
    private const string _Need_GroupOptionChangeGem = "Need_GroupOptionChangeGem";
    private const string _Need_ValueChangeGem = "Need_ValueChangeGem";
    private const string _SocketCount = "SocketCount";

    private static readonly Dictionary<ItemGradeKey, ItemGradeInfo> m_elements = new Dictionary<ItemGradeKey, ItemGradeInfo>();
    private static readonly Dictionary<GradeType, int> m_socketCounts = new Dictionary<GradeType, int>();

    public static string[] ColumnNames
    {
        get { return new[] { _Region_ID, _Grade, _NeedUpgradeExp, _W_NeedUpgradeExp, _Need_SelectOptionChangeGem, _Need_GroupOptionChangeGem, _Need_ValueChangeGem }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            var key = new ItemGradeKey(row.GetInt(_Region_ID), row.GetEnum<GradeType>(_Grade));
            int needUpgradeExp = row.GetInt(_NeedUpgradeExp);
            m_elements.Add(key, new ItemGradeInfo(needUpgradeExp, row.SafeGetInt(_W_NeedUpgradeExp, needUpgradeExp),
                row.SafeGetInt(_Need_SelectOptionChangeGem), row.SafeGetInt(_Need_GroupOptionChangeGem), row.SafeGetInt(_Need_ValueChangeGem)));
            // The socket count goes by grade whatever the region; a later row of the grade wins.
            m_socketCounts[key.ItemGrade] = row.SafeGetInt(_SocketCount);
        }
    }

    /// <summary>
    /// Null when the region and grade have no row.
    /// </summary>
    public static ItemGradeInfo GetGradeInfo(ItemGradeKey key)
    {
        ItemGradeInfo info;
        return m_elements.TryGetValue(key, out info) ? info : null;
    }

    /// <summary>
    /// Most sockets an item of the grade has; 0 when no row gives the grade a SocketCount.
    /// </summary>
    public static int GetSocketCount(GradeType grade)
    {
        int count;
        return m_socketCounts.TryGetValue(grade, out count) ? count : 0;
    }

    public static void Clear()
    {
        m_elements.Clear();
        m_socketCounts.Clear();
    }
}
