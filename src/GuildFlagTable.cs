/*
 * Loads guild flag definitions from a CSV stream. Each row becomes a GuildFlagInfo holding an ID,
 * an icon, a level lock, a staff file and the base and line material file names, kept in a static
 * dictionary keyed by Flag_ID. GetGuildFlagInfo returns the stored object or null,
 * GetGuildFlagInfoList builds a new list on each call, and Clear empties the table. Because Load
 * appends, reloading without Clear throws on the first repeated ID.
 */
using System.Collections.Generic;
using System.IO;

using Assets.Script.Common;

public class GuildFlagInfo
{
    public int FlagID;
    public string IconName;
    public int LevelLock;
    public string StaffFileName;
    public string BaseMaterialFileName;
    public string LineMaterialFileName;

    public GuildFlagInfo(int flagID, string iconName, int levelLock, string staffFileName, string baseMaterialFileName, string lineMaterialFileName)
    {
        FlagID = flagID;
        IconName = iconName;
        LevelLock = levelLock;
        StaffFileName = staffFileName;
        BaseMaterialFileName = baseMaterialFileName;
        LineMaterialFileName = lineMaterialFileName;
    }
}

/// <summary>
/// 깃발과 관련된 정보를 담는다.
/// </summary>
public static class GuildFlagTable
{
    const string _FlagID = "Flag_ID";
    const string _IconName = "Icon_Name";
    const string _LevelLock = "Level_Lock";
    const string _StaffFileName = "Staff_FileName";
    const string _BaseMaterialFileName = "BaseMaterial_FileName";
    const string _LineMaterialFileName = "LineMaterial_FileName";

    static readonly Dictionary<int, GuildFlagInfo> m_infos = new Dictionary<int, GuildFlagInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
                {
                    _FlagID, _IconName, _LevelLock, _StaffFileName, _BaseMaterialFileName, _LineMaterialFileName
                };
        }
    }

    public static void Load(Stream stream)
    {
        var csvDatas = CSVLoader.Load(stream);

        for (int i = 0; i < csvDatas.RowCount; ++i)
        {
            var row = csvDatas.GetRow(i);

            // Read separately from the FlagID passed below, but from the same column, so the key
            // and FlagID agree.
            var id = row.GetInt(_FlagID);
            
            var info = new GuildFlagInfo(
                row.GetInt(_FlagID),
                row.GetString(_IconName),
                row.GetInt(_LevelLock),
                row.GetString(_StaffFileName),
                row.GetString(_BaseMaterialFileName),
                row.GetString(_LineMaterialFileName));

            // A duplicate Flag_ID throws ArgumentException here, leaving the rows loaded so far in
            // place.
            m_infos.Add(id, info);
        }
    }

    /// <summary>
    /// Missing ids give null, so callers must check before reading fields such as LevelLock.
    /// </summary>
    public static GuildFlagInfo GetGuildFlagInfo(int id)
    {
        GuildFlagInfo info;
        if (m_infos.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }

    public static List<GuildFlagInfo> GetGuildFlagInfoList()
    {
        var returnValue = new List<GuildFlagInfo>();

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
