/*
 * Loads a CSV table of guild content opening hours into a static dictionary and answers lookups by
 * combat type and guild method. Load reads each row's window count, then that many
 * StartTime_n/EndTime_n columns and the seven day flags. It stores one GuildBattleTimeInfo per row
 * under a 64-bit key packed from the two enums. The dictionary is shared by every caller and only
 * Load adds to it. Clear must therefore run before loading again, or Dictionary.Add throws on the
 * first repeated pair.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Opening hours of the guild contents, one row per combat type and guild method: the days it
/// opens (Sun..Sat flags, 1 for open) and CheckTimeCount windows read from StartTime_1/EndTime_1
/// and on, each time written as "09:00".
/// </summary>
public class GuildBattleTimeTable
{
    private const string _CombatType = "CombatType";
    private const string _GuildMethod = "GuildMethod";
    private const string _CheckTimeCount = "CheckTimeCount";
    private const string _StartTime = "StartTime_";
    private const string _EndTime = "EndTime_";
    private static readonly string[] _Days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

    private static readonly Dictionary<long, GuildBattleTimeInfo> m_elements = new Dictionary<long, GuildBattleTimeInfo>();

    /// <summary>
    /// Names only the first window's columns plus the day names. Rows with CheckTimeCount above 1
    /// also need StartTime_2, EndTime_2 and so on, which this list does not include.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            var names = new List<string> { _CombatType, _GuildMethod, _CheckTimeCount, _StartTime + "1", _EndTime + "1" };
            names.AddRange(_Days);
            return names.ToArray();
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            // The count sizes both arrays, and columns are numbered from 1. A count of 2 reads
            // StartTime_1, EndTime_1, StartTime_2 and EndTime_2, and a count of 0 gives empty
            // arrays.
            int count = row.GetInt(_CheckTimeCount);
            var startTimes = new string[count];
            var endTimes = new string[count];
            for (int n = 0; n < count; n++)
            {
                startTimes[n] = row.GetString(_StartTime + (n + 1));
                endTimes[n] = row.GetString(_EndTime + (n + 1));
            }
            // Flags follow the order of _Days with Sunday at index 0, so Day[(int)DayOfWeek]
            // indexes them directly.
            var days = new bool[_Days.Length];
            for (int d = 0; d < _Days.Length; d++)
            {
                days[d] = row.GetBool(_Days[d]);
            }
            var key = MakeKey(row.GetEnum<CombatType>(_CombatType), row.GetEnum<GuildMethod>(_GuildMethod));
            m_elements.Add(key, new GuildBattleTimeInfo(count, startTimes, endTimes, days));
        }
    }

    /// <summary>
    /// Null when the pair has no row.
    /// </summary>
    public static GuildBattleTimeInfo GetGuildBattleTimeInfo(CombatType combatType, GuildMethod method)
    {
        GuildBattleTimeInfo info;
        return m_elements.TryGetValue(MakeKey(combatType, method), out info) ? info : null;
    }

    private static long MakeKey(CombatType combatType, GuildMethod method)
    {
        // The combat type fills the high 32 bits and the method the low 32. Casting the method
        // through uint stops a negative value from sign-extending over the high half. For example,
        // type 2 and method 1 give 0x0000000200000001.
        return ((long)(int)combatType << 32) | (uint)(int)method;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    public class GuildBattleTimeInfo
    {
        public int CheckTimeCount;
        public string[] StartTime;
        public string[] EndTime;
        /// <summary>
        /// Seven flags, Sunday first, as DayOfWeek counts.
        /// </summary>
        public bool[] Day;

        public GuildBattleTimeInfo(int checkTimeCount, string[] startTime, string[] endTime, bool[] day)
        {
            CheckTimeCount = checkTimeCount;
            StartTime = startTime;
            EndTime = endTime;
            Day = day;
        }
    }
}
