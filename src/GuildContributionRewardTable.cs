using System.Collections.Generic;
using System.IO;

/// <summary>
/// Guild contribution reward boxes keyed by ID; ID 0 is the lowest tier, whose Min is the
/// contribution a member needs last week to claim anything.
/// </summary>
public static class GuildContributionRewardTable
{
    private const string _ID = "ID";
    private const string _Name = "Name";
    private const string _BoxIcon = "BoxIcon";
    private const string _Min = "Min";

    private static readonly Dictionary<int, GuildContributionRewardInfo> m_elements = new Dictionary<int, GuildContributionRewardInfo>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _Name, _BoxIcon, _Min }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int id = row.GetInt(_ID);
            m_elements.Add(id, new GuildContributionRewardInfo(id, row.GetString(_Name), row.GetString(_BoxIcon), row.GetInt(_Min)));
        }
    }

    public static GuildContributionRewardInfo GetGuildContributionRewardInfo(int id)
    {
        GuildContributionRewardInfo info;
        return m_elements.TryGetValue(id, out info) ? info : null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
