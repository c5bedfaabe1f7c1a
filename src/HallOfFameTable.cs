/*
 * Loads hall-of-fame entries from a CSV stream into a static list in file order, and filters them
 * with LINQ by rank, by ID, or by rank plus Select_ID. Unlike the flag tables, duplicates are
 * kept: two rows with the same ID both stay, and GetById returns the first one in file order. Load
 * appends and Clear empties the list, so reloading without Clear doubles every entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class HallOfFameInfo
{
    // id
    public int ID;

    // 선택 ID
    public int Select_ID;

    // 상위 순위 표시
    public int Rank;

    // 옵션 ID (영웅 옵션)
    public int Option_ID;

    // 옵션 ID(팀전 옵션)
    public int Party_Option_ID;

    // 선택 아이콘
    public string Select_Icon;

    // 설명
    public string Desc;

    // UI출력시 움직이는 UI EFFECT
    public string Ui_Effect;

    public HallOfFameInfo(int id, int select_id, int rank, int option_id, int party_option_id, string select_icon, string desc, string ui_Effect)
    {
        ID = id;
        Select_ID = select_id;
        Rank = rank;
        Option_ID = option_id;
        Party_Option_ID = party_option_id;
        Select_Icon = select_icon;
        Desc = desc;
        Ui_Effect = ui_Effect;
    }
}

/// <summary>
/// 명예의 전당과 관련된 정보를 담는다.
/// </summary>
public class HallOfFameTable
{
    const string _ID = "ID";
    const string _Select_ID = "Select_ID";
    const string _Rank = "Rank";
    const string _Option_ID = "Option_ID";
    const string _Party_Option_ID = "Party_Option_ID";
    const string _Select_Icon = "Select_Icon";
    const string _Desc = "Desc";
    const string _Ui_Effect = "Ui_Effect";
    
    static readonly List<HallOfFameInfo> m_elements = new List<HallOfFameInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
                {
                    _ID, _Select_ID, _Rank, _Option_ID, _Party_Option_ID, _Select_Icon, _Desc, _Ui_Effect,
                };
        }
    }

    public static void Load(Stream stream)
    {
        var csvDatas = CSVLoader.Load(stream);

        for (int i = 0; i < csvDatas.RowCount; ++i)
        {
            var row = csvDatas.GetRow(i);

            var info = new HallOfFameInfo(
                row.GetInt(_ID),
                row.GetInt(_Select_ID),
                row.GetInt(_Rank),
                row.GetInt(_Option_ID),
                row.GetInt(_Party_Option_ID),
                row.GetString(_Select_Icon),
                row.GetString(_Desc),
                row.GetString(_Ui_Effect));

            m_elements.Add(info);
        }
    }

    /// <summary>
    /// Returns a copy of the list; the entries in it are the stored objects.
    /// </summary>
    public static HallOfFameInfo[] GetAll()
    {
        return m_elements.ToArray();
    }

    /// <summary>
    /// Ranks above 3 return null. Any other rank, including 0 or a negative one, returns an array,
    /// which is empty when no row has that rank.
    /// </summary>
    public static HallOfFameInfo[] GetByRank(int rank)
    {
        if (rank > 3)
        {
            return null;
        }

        return m_elements.Where(info => info.Rank == rank).ToArray();
    }

    public static HallOfFameInfo GetById(int id)
    {
        return m_elements.FirstOrDefault(info => info.ID == id);
    }

    /// <summary>
    /// A rank above 3 gives null through GetByRank. Otherwise this returns the first entry of that
    /// rank whose Select_ID matches, or null when none does.
    /// </summary>
    public static HallOfFameInfo GetByRankAndSelcetId(int rank, int selectId)
    {
        var rankInfos = GetByRank(rank);
        if (rankInfos == null)
        {
            return null;
        }
        return rankInfos.FirstOrDefault(info => info.Select_ID == selectId);
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
