/*
 * Holds the sub guild flag marks, built the same way as the main marks: each CSV row becomes a
 * GuildFlagSubMarkInfo with an ID, icon name and material file name, stored in a static dictionary
 * keyed by Flag_Sub_ID. Lookups give the stored object or null. Clear must run before a second
 * Load, because Load only adds.
 */
using System.Collections.Generic;
using System.IO;

public class GuildFlagSubMarkInfo
{
    public int FlagSubID;
    public string IconName;
    public string MaterialFileName;

    public GuildFlagSubMarkInfo(int flagSubID, string iconName, string materialFileName)
    {
        FlagSubID = flagSubID;
        IconName = iconName;
        MaterialFileName = materialFileName;
    }
}

/// <summary>
/// 서브 문장의 깃발을 정보를 담는다.
/// </summary>
public static class GuildFlagSubMarkTable
{
    const string _FlagSubID = "Flag_Sub_ID";
    const string _IconName = "Icon_Name";
    const string _MaterialFileName = "Material_FileName";

    static readonly Dictionary<int, GuildFlagSubMarkInfo> m_infos = new Dictionary<int, GuildFlagSubMarkInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
                {
                    _FlagSubID,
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

            var id = row.GetInt(_FlagSubID);
            var info = new GuildFlagSubMarkInfo(
                row.GetInt(_FlagSubID),
                row.GetString(_IconName),
                row.GetString(_MaterialFileName));

            // A Flag_Sub_ID seen twice throws ArgumentException, and the rows after it are not
            // loaded.
            m_infos.Add(id, info);
        }
    }


    /// <summary>
    /// An unknown id gives null. A found entry is the shared stored instance, not a copy.
    /// </summary>
    public static GuildFlagSubMarkInfo GetGuildFlagSubMarkInfo(int id)
    {
        GuildFlagSubMarkInfo info;
        if(m_infos.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }

    public static List<GuildFlagSubMarkInfo> GetGuildFlagSubMarkInfoList()
    {
        var returnValue = new List<GuildFlagSubMarkInfo>();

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
