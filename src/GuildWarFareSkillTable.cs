/*
 * Loads one description and icon per warfare skill type from comma-separated CSV into a static
 * dictionary keyed by the type read from the GuildWarfareSkillType column. Get returns null for a
 * type that has no row, and Clear empties the table before a reload.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets.Guild;

public class GuildWarFareSkillInfo
{
    public WarfareSkillType m_conditionType;
    public string m_desc;
    public string m_iconURL;

    public GuildWarFareSkillInfo(WarfareSkillType _conditionType, string _desc, string _iconURL)
    {
        m_conditionType = _conditionType;
        m_desc = _desc;
        m_iconURL = _iconURL;
    }
}

public class GuildWarFareSkillTable
{
    private const string _ConditionType = "GuildWarfareSkillType";
    private const string _Desc = "Described";
    private const string _IconURL = "IconURL";
    
    private static readonly Dictionary<WarfareSkillType, GuildWarFareSkillInfo> m_elements = new Dictionary<WarfareSkillType, GuildWarFareSkillInfo>();

    public static void Load(Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, CSVLoader.Comma);

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            WarfareSkillType key = row.GetEnum<WarfareSkillType>(_ConditionType);

            GuildWarFareSkillInfo info = new GuildWarFareSkillInfo(row.GetEnum<WarfareSkillType>(_ConditionType),
                row.GetString(_Desc), row.GetString(_IconURL));

            // Dictionary.Add throws if two rows name the same skill type. Rows loaded before that
            // row stay in the table.
            m_elements.Add(key, info);
        }
    }

    public static GuildWarFareSkillInfo Get(WarfareSkillType key)
    {
        GuildWarFareSkillInfo info;
        if (m_elements.TryGetValue(key, out info) == false)
            return null;

        return info;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
