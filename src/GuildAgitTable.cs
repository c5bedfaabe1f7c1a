/*
 * Load groups the CSV rows into one list per territory in a static dictionary, and GetShopInfos
 * hands out copies of a territory's list. Clear empties everything.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guild agit shop: which shop items (guild buffs) each territory sells, in file order, and
/// the Meister points each costs.
/// </summary>
public class GuildAgitTable
{
    private const string _ID = "ID";
    private const string _TerritoryID = "TerritoryID";
    private const string _ShopTableID = "ShopTableID";
    private const string _PossessionValue = "PossessionValue";

    private static readonly Dictionary<int, List<GuildAgitTableInfo>> m_elements = new Dictionary<int, List<GuildAgitTableInfo>>();

    public static string[] ColumnNames
    {
        get { return new[] { _ID, _TerritoryID, _ShopTableID, _PossessionValue }; }
    }

    public static void Load(Stream stream)
    {
        // Load does not clear the dictionary first, so a second Load without Clear appends every
        // row again.
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            // Repeated IDs are not checked; each such row becomes its own entry.
            var info = new GuildAgitTableInfo(row.GetInt(_ID), row.GetInt(_TerritoryID), row.GetInt(_ShopTableID), row.GetInt(_PossessionValue));

            List<GuildAgitTableInfo> infos;
            // The first row of a territory creates its list and later rows append to it, so file
            // order is kept.
            if (!m_elements.TryGetValue(info.m_territoryID, out infos))
            {
                infos = new List<GuildAgitTableInfo>();
                m_elements.Add(info.m_territoryID, infos);
            }
            infos.Add(info);
        }
    }

    /// <summary>
    /// A new list each call; empty for a territory that sells nothing.
    /// </summary>
    public static List<GuildAgitTableInfo> GetShopInfos(int territoryID)
    {
        List<GuildAgitTableInfo> infos;
        // Returning a copy keeps callers from changing the stored list.
        return m_elements.TryGetValue(territoryID, out infos) ? new List<GuildAgitTableInfo>(infos) : new List<GuildAgitTableInfo>();
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    public class GuildAgitTableInfo
    {
        public int m_id;
        public int m_territoryID;
        /// <summary>
        /// m_shopTableID is the key the shop row passes to ShopTable.
        /// </summary>
        public int m_shopTableID;
        public int m_possessionValue;

        public GuildAgitTableInfo(int id, int territoryID, int shopTableID, int possessionValue)
        {
            m_id = id;
            m_territoryID = territoryID;
            m_shopTableID = shopTableID;
            m_possessionValue = possessionValue;
        }
    }
}
