/*
 * Loads weekday dungeon rows from a comma-separated table into a static map from weekday to that
 * day's entries. Entries can then be looked up by day, by day and level, by level alone, or by map
 * id. Each row becomes an immutable DayOfWeekInfo, which checks the entry level against MapTable
 * instead of storing a requirement itself. Load appends without clearing, so reloading without
 * calling Clear first duplicates every entry. Within one day, the lookups return the first match
 * in CSV order.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using UnityEngine;

public class DayOfWeekInfo
{
    public readonly WeekdayType Day;
    public readonly int Level;
    public readonly string GradeIconURL;
    public readonly int MapId;
    public readonly string RewardIcon;
    public readonly int RewardCount;
    public readonly string RewardDesc;
    public readonly string MapName;
    public readonly string MapDesc;
    public readonly string PossibleDay;

    public DayOfWeekInfo()
    {                    
    }

    public DayOfWeekInfo(WeekdayType day, int level, string gradeIconUrl, int mapID, string rewardIcon, int rewardCount, string rewardDesc, 
        string mapName, string mapDesc, string possibleDay)
    {
        Day = day;
        Level = level;
        GradeIconURL = gradeIconUrl;
        MapId = mapID;
        RewardIcon = rewardIcon;
        RewardCount = rewardCount;
        RewardDesc = rewardDesc;
        MapName = mapName;
        MapDesc = mapDesc;
        PossibleDay = possibleDay;
    }

    /// <summary>
    /// Reads the requirement from MapTable at call time and returns 0 when the map is missing or is
    /// MapID.Invalid, so an unknown map reads as no requirement.
    /// </summary>
    public int GetInvolvableMinimumLevel()
    {
        MapTable.MapInfo mapInfo = MapTable.Get(new MapID(MapId));
		if (mapInfo == null || mapInfo.ID == MapID.Invalid)
			return 0;
        return mapInfo.RequireLevel;
    }

    /// <summary>
    /// Entry needs creature level of at least RequireLevel: with RequireLevel 30, level 29 gives
    /// false and level 30 gives true. A null creature or a missing map gives false, unlike the 0
    /// that GetInvolvableMinimumLevel reports for a missing map.
    /// </summary>
    public bool CanInvolve(CreatureInfo creatureInfo)
    {
        if (creatureInfo == null)
            return false;

        var mapInfo = MapTable.Get(new MapID(MapId));
		if (mapInfo == null || mapInfo.ID == MapID.Invalid)
			return false;
        if (new Level(mapInfo.RequireLevel) > creatureInfo.Level)
            return false;
        
        return true;
    }
}

public class DayOfWeekTable
{
    /// <summary>
    /// Load reads each column by these exact header strings.
    /// </summary>
    private const string _DayOfWeek = @"DayOfWeek";
    private const string _Level = @"Level";
    private const string _GradeIconURL = @"GradeIconURL";
    private const string _MapID = @"MapID";
    private const string _RewardIcon = @"Reward_IconURL";
    private const string _RewardCount = @"Reward_Count";
    private const string _RewardDesc = @"Reward_Desc";
    private const string _MapName = @"MapName";
    private const string _MapDesc = @"MapDesc";
    private const string _PossibleDay = @"PossibleDay";

    public static Dictionary<WeekdayType, List<DayOfWeekInfo>> elements = new Dictionary<WeekdayType, List<DayOfWeekInfo>>();

    public static string[] ColumnNames
    {
        get
        {
            return new string[] {_DayOfWeek, _Level, _GradeIconURL, _MapID, _RewardIcon, _RewardCount, _RewardDesc, _MapName, _MapDesc, _PossibleDay};
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');
        foreach (var row in csvData)
        {
            // The day column is parsed by WeekdayType member name. Enum.Parse throws on a name it
            // does not know, which stops the load with the earlier rows already added.
            WeekdayType day = (WeekdayType)(byte)System.Enum.Parse(typeof(WeekdayType), row.GetString(_DayOfWeek));
            int level = row.GetInt(_Level);
            string gradeIconUrl = row.GetString(_GradeIconURL);
            int mapID = row.GetInt(_MapID);
            string rewardIcon = row.GetString(_RewardIcon);
            int rewardCount = row.GetInt(_RewardCount);
            string rewardDesc = row.GetString(_RewardDesc);
            string mapName = row.GetString(_MapName);
            string mapDesc = row.GetString(_MapDesc);
            string possibleDay = row.GetString(_PossibleDay);

            DayOfWeekInfo info = new DayOfWeekInfo(day, level, gradeIconUrl, mapID, rewardIcon, rewardCount, rewardDesc, mapName, mapDesc, possibleDay);
            AddOrRefreshData(day, info);
        }
    }

    private static void AddOrRefreshData(WeekdayType day, DayOfWeekInfo info)
    {
        List<DayOfWeekInfo> weekDayList;
        if (elements.TryGetValue(day, out weekDayList))
        {
            weekDayList.Add(info);
        }
        else
        {
            weekDayList = new List<DayOfWeekInfo>();
            weekDayList.Add(info);
            elements.Add(day, weekDayList);
        }
    }

    public static DayOfWeekInfo[] GetInfo(WeekdayType day)
    {
        List<DayOfWeekInfo> weekDayList;
        if (!elements.TryGetValue(day, out weekDayList))
        {
            // An unloaded day is logged and returns null, not an empty array. A found day returns
            // a fresh array whose entries are shared with the table.
            Debug.LogError(string.Format("[DayOfWeekTable] {0} is not exist", day));
            return null;
        }
        return weekDayList.ToArray();
    }

    public static DayOfWeekInfo GetInfo(WeekdayType type, int level)
    {
        List<DayOfWeekInfo> weekDayList;
        if (!elements.TryGetValue(type, out weekDayList))
        {
            return null;
        }

        // Returns the first entry of that day whose Level matches, or null. Unlike the
        // one-argument overload, it logs nothing.
        for (int i = 0; i < weekDayList.Count; i++)
        {
            if (level == weekDayList[i].Level)
            {
                return weekDayList[i];
            }
        }

        return null;
    }

    public static DayOfWeekInfo[] GetInfo(int level)
    {
        // Collects at most one entry per weekday, the first with this level. A level present on
        // three days gives three entries, and a level found nowhere gives an empty array.
        List<DayOfWeekInfo> list = new List<DayOfWeekInfo>();

        foreach (var key in elements.Keys)
        {
            List<DayOfWeekInfo> weekDayList;
            if (!elements.TryGetValue(key, out weekDayList))
                continue;

            foreach (var value in weekDayList)
            {
                if (level != value.Level) continue;

                list.Add(value);
                break;
            }            
        }

        return list.ToArray();
    }

    public static void Clear()
    {
        elements.Clear();
    }

    public static DayOfWeekInfo GetInfo(MapID mapId)
    {
        // Linear scan comparing RawValue with MapId; if several days use one map, the first found
        // while enumerating the dictionary wins.
        foreach (var weekdayList in elements)
        {
            for (int i = 0; i < weekdayList.Value.Count; i++)
            {
                var data = weekdayList.Value[i];
                if (mapId.RawValue == data.MapId)
                    return data;
            }
        }

        return null;
    }    
}
