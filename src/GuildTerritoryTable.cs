/*
 * Loads guild territory rows from comma-separated CSV into a static dictionary keyed by ID. Each
 * row holds a variable number of rewards in numbered columns. Get returns null for an unknown ID.
 * Clear must run before a reload, because Load adds entries without removing old ones.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class GuildTerritoryInfo
{
    public int m_id;
    public int m_grade;
    public string m_name;
    public MapID m_mapID;
    public int m_minGuildLevel;

    public ProductType m_conditionType;
    public int m_value;
    public int m_rewardCount;
    /// <summary>
    /// The reward lists run in parallel: entry j of m_rewardType goes with entry j of
    /// m_rewardValue, and both hold m_rewardCount entries.
    /// </summary>
    public List<ProductType> m_rewardType;
    public List<int> m_rewardValue;
    public string m_iconURL;
    public string m_desc;
    public bool m_isUIButton;

    public GuildTerritoryInfo(int _id, int _grade, string _name, MapID _mapID, int _minGuildLevel, ProductType _conditionType, int _value, int _rewardCount, List<ProductType> _rewardType, List<int> _rewardValue, string _iconURL, string _desc, bool _isUIButton)
    {
        m_id = _id;
        m_grade = _grade;
        m_name = _name;
        m_mapID = _mapID;
        m_minGuildLevel = _minGuildLevel;

        m_conditionType = _conditionType;
        m_value = _value;
        m_rewardCount = _rewardCount;
        m_rewardType = _rewardType;
        m_rewardValue = _rewardValue;
        m_iconURL = _iconURL;
        m_desc = _desc;
        m_isUIButton = _isUIButton;
    }
}

public class GuildTerritoryTable
{
    private const string _ID = "ID";
    private const string _Grade = "Grade";
    private const string _Name = "Name";
    private const string _MapID = "MapID";
    private const string _GuildWarFareRequestMinGuildLevel = "GuildWarFareRequestMinGuildLevel";
    private const string _Condition_Type = "Condition_Type";
    private const string _Value = "Value";
    private const string _RewardCount = "RewardCount";
    /// <summary>
    /// The index j is appended to this prefix and to RewardValue_. For RewardCount 2 the columns
    /// read are RewardType_0, RewardType_1, RewardValue_0 and RewardValue_1.
    /// </summary>
    private const string _RewardType = "RewardType_";
    private const string _RewardValue = "RewardValue_";
    private const string _IconURL = "IconURL";
    private const string _Desc = "Described";
    private const string _UIButton = "UI_Button";

    private static readonly Dictionary<int, GuildTerritoryInfo> m_elements = new Dictionary<int, GuildTerritoryInfo>();

    public static void Load(Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, CSVLoader.Comma);

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            int key = row.GetInt(_ID);

            int rewardcount = row.GetInt(_RewardCount);

            List<ProductType> _rewardType = new List<ProductType>();
            List<int> _rewardValue = new List<int>();

            // A RewardCount of zero or less reads no reward columns and leaves both lists empty.
            for (int j = 0; j < rewardcount; ++j)
            {
                _rewardType.Add(row.GetEnum<ProductType>(_RewardType + j.ToString()));
                _rewardValue.Add(row.GetInt(_RewardValue + j.ToString()));
            }

            MapID mapid = MapID.Parse(row.GetString(_MapID));

            // Only "Y" or "y" in UI_Button gives true. Any other text gives false.
            GuildTerritoryInfo info = new GuildTerritoryInfo(row.GetInt(_ID), row.GetInt(_Grade), row.GetString(_Name), mapid,
                row.GetInt(_GuildWarFareRequestMinGuildLevel), row.GetEnum<ProductType>(_Condition_Type), row.GetInt(_Value),
                row.GetInt(_RewardCount), _rewardType, _rewardValue,
                row.GetString(_IconURL), row.GetString(_Desc), (row.GetString(_UIButton) == "Y" || row.GetString(_UIButton) == "y") ? true : false);

            // Dictionary.Add throws on a repeated ID. Rows loaded before that row stay in the
            // table.
            m_elements.Add(key, info);
        }
    }

    public static GuildTerritoryInfo Get(int key)
    {
        GuildTerritoryInfo info;
        if (m_elements.TryGetValue(key, out info) == false)
            return null;

        return info;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
