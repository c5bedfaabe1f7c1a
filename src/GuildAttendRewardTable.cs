using System.Collections.Generic;
using System.IO;

/// <summary>
/// Guild attendance reward tiers, by index in file order (rows ascending by Min). A tier is
/// reached when yesterday's attended member count is at least Min; each row lists up to
/// RewardCount rewards as RewardType_1/RewardValue_1/RewardIcon_1 and on; a slot whose type is
/// None or empty is skipped.
/// </summary>
public class GuildAttendRewardTable
{
    public const int RewardCount = 4;

    private const string _Name = "Name";
    private const string _Min = "Min";
    private const string _Max = "Max";
    private const string _RewardType = "RewardType_";
    private const string _RewardValue = "RewardValue_";
    private const string _RewardIcon = "RewardIcon_";

    private static readonly List<GuildAttendRewardInfo> m_elements = new List<GuildAttendRewardInfo>();

    public static string[] ColumnNames
    {
        get
        {
            var names = new List<string> { _Name, _Min, _Max };
            for (int i = 1; i <= RewardCount; i++)
            {
                names.Add(_RewardType + i);
                names.Add(_RewardValue + i);
                names.Add(_RewardIcon + i);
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
            var rewards = new List<GuildAttendRewardList>();
            for (int n = 1; n <= RewardCount; n++)
            {
                var type = row.SafeGetEnum(_RewardType + n, GuildAttendRewardType.None);
                if (type == GuildAttendRewardType.None)
                {
                    continue;
                }
                rewards.Add(new GuildAttendRewardList(type, row.SafeGetInt(_RewardValue + n), row.SafeGetString(_RewardIcon + n)));
            }
            m_elements.Add(new GuildAttendRewardInfo(row.GetString(_Name), row.GetInt(_Min), row.GetInt(_Max), rewards));
        }
    }

    public static int Count()
    {
        return m_elements.Count;
    }

    /// <summary>
    /// Null for an index outside the table.
    /// </summary>
    public static GuildAttendRewardInfo GetGuildAttendRewardInfo(int index)
    {
        return index >= 0 && index < m_elements.Count ? m_elements[index] : null;
    }

    /// <summary>
    /// The rewards of a tier; empty for an index outside the table.
    /// </summary>
    public static List<GuildAttendRewardList> GetGuildAttendRewardsListinfo(int index)
    {
        GuildAttendRewardInfo info = GetGuildAttendRewardInfo(index);
        return info != null ? info.Rewards : new List<GuildAttendRewardList>();
    }

    public static int ListCount(int index)
    {
        return GetGuildAttendRewardsListinfo(index).Count;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    public class GuildAttendRewardInfo
    {
        public string Name;
        public int Min;
        public int Max;
        public List<GuildAttendRewardList> Rewards;

        public GuildAttendRewardInfo(string name, int min, int max, List<GuildAttendRewardList> rewards)
        {
            Name = name;
            Min = min;
            Max = max;
            Rewards = rewards;
        }
    }
}
