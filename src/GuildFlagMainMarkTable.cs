/*
 * Holds the main guild flag marks. GuildFlagMainMarkInfo records an ID, an icon name and a
 * material file name, and the static table loads these from a CSV stream into a dictionary keyed
 * by that ID. Lookups return the stored object or null, and Clear empties the map. Load only adds,
 * so Clear must come before a reload.
 */
using System.Collections.Generic;
using System.IO;

public class GuildFlagMainMarkInfo
{
    public int FlagMainID;
    public string IconName;
    public string MaterialFileName;

    public GuildFlagMainMarkInfo(int flagMainID, string iconName, string materialFileName)
    {
        FlagMainID = flagMainID;
        IconName = iconName;
        MaterialFileName = materialFileName;
    }
}

/// <summary>
/// 메인 문장의 깃발을 정보를 담는다.
/// </summary>
public static class GuildFlagMainMarkTable
{
    const string _FlagMainID = "Flag_Main_ID";
    const string _IconName = "Icon_Name";
    const string _MaterialFileName = "Material_FileName";

    static readonly Dictionary<int, GuildFlagMainMarkInfo> m_infos = new Dictionary<int, GuildFlagMainMarkInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
                {
                    _FlagMainID,
                    _IconName,
                    _MaterialFileName,
                };
        }
    }

    public static void Load(Stream stream)
    {
        var csvDatas = CSVLoader.Load(stream);

        for (int i = 0; i < csvDatas.RowCount; ++i)
        {
            var row = csvDatas.GetRow(i);

            // The key and the info's FlagMainID are read from the same column, so they always
            // match.
            var id = row.GetInt(_FlagMainID);
            var info = new GuildFlagMainMarkInfo(
                row.GetInt(_FlagMainID),
                row.GetString(_IconName),
                row.GetString(_MaterialFileName));

            // A repeated Flag_Main_ID throws ArgumentException and stops the load.
            m_infos.Add(id, info);
        }
    }


    /// <summary>
    /// Returns null for an unknown id instead of throwing. The result is the stored object itself,
    /// so changes made to it show up in later lookups.
    /// </summary>
    public static GuildFlagMainMarkInfo GetGuildFlagMainMarkInfo(int id)
    {
        GuildFlagMainMarkInfo info;
        if (m_infos.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }

    public static List<GuildFlagMainMarkInfo> GetGuildFlagMainMarkInfoList()
    {
        var returnValue = new List<GuildFlagMainMarkInfo>();

        for (var i = 0; i < m_infos.Count; ++i)
        {
            returnValue.Add(m_infos[i]);
        }

        return returnValue;
    }

    public static void Clear()
    {
        m_infos.Clear();
    }
}
