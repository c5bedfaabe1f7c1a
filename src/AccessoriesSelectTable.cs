using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;

/// <summary>
/// Accessory choice boxes keyed by ID. The kind flags are read in the order the pickers show them:
/// necklace, ring, bracelet, belt.
/// </summary>
public static class AccessoriesSelectTable
{
    private const string _ID = "ID";
    private const string _Desc = "Desc";
    private const string _Type_Desc = "Type_Desc";
    private const string _Icon_ID = "Icon_ID";
    private const string _Grade = "Grade";
    private const string _Necklace = "Necklace";
    private const string _Ring = "Ring";
    private const string _Bracelet = "Bracelet";
    private const string _Belt = "Belt";

    private static readonly Dictionary<int, AccessoriesSelectInfo> m_elements = new Dictionary<int, AccessoriesSelectInfo>();
    private static readonly List<int> m_checkAccessories = new List<int>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _Desc, _Type_Desc, _Icon_ID, _Grade, _Necklace, _Ring, _Bracelet, _Belt }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int id = row.GetInt(_ID);
            m_elements.Add(id, new AccessoriesSelectInfo(id, row.GetString(_Desc), row.SafeGetString(_Type_Desc), row.GetString(_Icon_ID),
                row.GetEnum<GradeType>(_Grade), row.GetInt(_Necklace), row.GetInt(_Ring), row.GetInt(_Bracelet), row.GetInt(_Belt)));
        }
    }

    public static AccessoriesSelectInfo Get(int id)
    {
        AccessoriesSelectInfo info;
        return m_elements.TryGetValue(id, out info) ? info : null;
    }

    /// <summary>
    /// The kind flags of one box in picker order (necklace, ring, bracelet, belt); null for an
    /// unknown id. The kinds flagged are kept for GetCheckAccessoriesList.
    /// </summary>
    public static List<int> GetAccessoriesItemList(int id)
    {
        m_checkAccessories.Clear();
        AccessoriesSelectInfo info = Get(id);
        if (info == null)
        {
            return null;
        }
        var flags = new List<int> { info.Necklace, info.Ring, info.Bracelet, info.Belt };
        for (int i = 0; i < flags.Count; i++)
        {
            if (flags[i] == 1)
            {
                m_checkAccessories.Add(i);
            }
        }
        return flags;
    }

    /// <summary>
    /// The kinds (picker indices) the box last asked for by GetAccessoriesItemList lets the player
    /// choose; more than one means the kind is chosen first.
    /// </summary>
    public static List<int> GetCheckAccessoriesList()
    {
        return new List<int>(m_checkAccessories);
    }

    public static void Clear()
    {
        m_elements.Clear();
        m_checkAccessories.Clear();
    }
}
