using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

/// <summary>
/// Tiers of the accrued play time event, keyed by ID. Ids run from 1 up to the table count, and
/// the tiers ask more minutes as the id rises.
/// </summary>
public static class AccrueRewardTable
{
    private const string _ID = "ID";
    private const string _Time = "Time";
    private const string _Type = "Type";
    private const string _Value = "Value";

    private static readonly Dictionary<int, AccrueRewardInfo> m_elements = new Dictionary<int, AccrueRewardInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _Time, _Type, _Value }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int id = row.GetInt(_ID);
            m_elements.Add(id, new AccrueRewardInfo(id, row.GetInt(_Time), row.GetEnum<RewardType>(_Type), row.GetInt(_Value)));
        }
    }

    public static AccrueRewardInfo Get(int id)
    {
        AccrueRewardInfo info;
        return m_elements.TryGetValue(id, out info) ? info : null;
    }

    public static int GetTableCount()
    {
        return m_elements.Count;
    }

    /// <summary>
    /// The highest tier id whose time the given minutes reach, 0 when none is reached yet.
    /// </summary>
    public static int GetRewardStep(int minute)
    {
        int step = 0;
        foreach (var info in m_elements.Values)
        {
            if (minute >= info.m_time && info.m_id > step)
            {
                step = info.m_id;
            }
        }
        return step;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
