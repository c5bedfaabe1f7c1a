using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

/// <summary>
/// Daily attendance rewards (keyed by reward id and day, from 1) and the event attendance tables
/// (keyed by table id, one row per day in file order, the title read from the table's first row).
/// </summary>
public static class AttendTable
{
    // attend file
    private const string _AttendRewardID = "AttendRewardID";
    private const string _Day = "Day";
    private const string _RewardType = "RewardType";
    private const string _Count = "Count";

    // event attend file
    private const string _TableID = "TableID";
    private const string _ProductType = "ProductType";
    private const string _RewardValue = "RewardValue";
    private const string _Desc = "Desc";
    private const string _Title = "Title";
    private const string _SubTitle = "SubTitle";
    private const string _BackGroundURL = "BackGroundURL";

    private static readonly Dictionary<long, AttendInfo> m_infos = new Dictionary<long, AttendInfo>();
    private static readonly Dictionary<int, List<EventAttendInfo>> m_eventInfos = new Dictionary<int, List<EventAttendInfo>>();
    private static readonly Dictionary<int, EventAttendTitleInfo> m_eventTitles = new Dictionary<int, EventAttendTitleInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _AttendRewardID, _Day, _RewardType, _Count }; }
    }

    public static string[] EventColumnNames
    {
        get { return new[] { _TableID, _Day, _ProductType, _RewardValue, _Desc, _Title, _SubTitle, _BackGroundURL }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            long key = MakeKey(row.GetInt(_AttendRewardID), row.GetInt(_Day));
            m_infos.Add(key, new AttendInfo(row.GetEnum<ProductType>(_RewardType), row.GetInt(_Count)));
        }
    }

    public static void EventAttendLoad(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int tableID = row.GetInt(_TableID);

            List<EventAttendInfo> infos;
            if (!m_eventInfos.TryGetValue(tableID, out infos))
            {
                infos = new List<EventAttendInfo>();
                m_eventInfos.Add(tableID, infos);
                m_eventTitles.Add(tableID, new EventAttendTitleInfo(row.SafeGetString(_Title), row.SafeGetString(_SubTitle), row.SafeGetString(_BackGroundURL)));
            }
            infos.Add(new EventAttendInfo(row.GetEnum<ProductType>(_ProductType), row.GetInt(_RewardValue), row.SafeGetString(_Desc)));
        }
    }

    /// <summary>
    /// Null when the reward id has no row for that day.
    /// </summary>
    public static AttendInfo GetInfo(int attendRewardID, int day)
    {
        AttendInfo info;
        return m_infos.TryGetValue(MakeKey(attendRewardID, day), out info) ? info : null;
    }

    /// <summary>
    /// The days of an event table in order; empty for an unknown table id.
    /// </summary>
    public static EventAttendInfo[] GetEventInfos(int tableID)
    {
        List<EventAttendInfo> infos;
        return m_eventInfos.TryGetValue(tableID, out infos) ? infos.ToArray() : new EventAttendInfo[0];
    }

    public static EventAttendTitleInfo GetEventInfoTitle(int tableID)
    {
        EventAttendTitleInfo info;
        return m_eventTitles.TryGetValue(tableID, out info) ? info : null;
    }

    private static long MakeKey(int id, int day)
    {
        return ((long)id << 32) | (uint)day;
    }

    public static void Clear()
    {
        m_infos.Clear();
        m_eventInfos.Clear();
        m_eventTitles.Clear();
    }
}
