/*
 * Reads the trade CSV into static groups. Each row becomes a TradeInfo and is appended to the
 * TradeGroupInfo of its GroupID, which is created the first time that ID appears. Rows keep their
 * file order within a group, and trade IDs are never checked for repeats. GetGroupInfo hands out
 * the stored group object itself, so every caller shares its list. Clear empties all groups, and
 * calling Load again without Clear appends the same rows a second time to the existing groups.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The trade event's exchanges, grouped by the group id the running event names: give
/// ProductValue of one stack item and Cost mamon coins to get ResultValue of another.
/// </summary>
public class TradeTable
{
    private const string _ID = "ID";
    private const string _GroupID = "GroupID";
    private const string _ProductID = "ProductID";
    private const string _ProductName = "ProductName";
    private const string _ProductValue = "ProductValue";
    private const string _ResultID = "ResultID";
    private const string _ResultName = "ResultName";
    private const string _ResultValue = "ResultValue";
    private const string _Cost = "Cost";

    private static readonly Dictionary<int, TradeGroupInfo> m_groups = new Dictionary<int, TradeGroupInfo>();

    /// <summary>
    /// Returns a new array on each call, listing the nine headers in the order TradeInfo's
    /// constructor takes them.
    /// </summary>
    public static string[] ColumnNames
    {
        get { return new[] { _ID, _GroupID, _ProductID, _ProductName, _ProductValue, _ResultID, _ResultName, _ResultValue, _Cost }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            // Every column is read with plain GetInt or GetString; none of them has a fallback
            // value.
            var info = new TradeInfo(row.GetInt(_ID), row.GetInt(_GroupID), row.GetInt(_ProductID), row.GetString(_ProductName), row.GetInt(_ProductValue),
                row.GetInt(_ResultID), row.GetString(_ResultName), row.GetInt(_ResultValue), row.GetInt(_Cost));

            TradeGroupInfo group;
            // Example: rows with GroupID 3, 5 and 3 create group 3, then group 5, and the third
            // row lands in group 3 as that group's second entry.
            if (!m_groups.TryGetValue(info.m_groupID, out group))
            {
                group = new TradeGroupInfo(info.m_groupID);
                m_groups.Add(info.m_groupID, group);
            }
            group.m_tradeInfoList.Add(info);
        }
    }

    /// <summary>
    /// Null for a group with no trades.
    /// </summary>
    public static TradeGroupInfo GetGroupInfo(int groupID)
    {
        TradeGroupInfo group;
        return m_groups.TryGetValue(groupID, out group) ? group : null;
    }

    public static void Clear()
    {
        m_groups.Clear();
    }

    public class TradeGroupInfo
    {
        /// <summary>
        /// Set once by the constructor. Load only appends rows carrying this same ID, so it matches
        /// every m_groupID in m_tradeInfoList.
        /// </summary>
        public int m_groupID;
        public List<TradeInfo> m_tradeInfoList = new List<TradeInfo>();

        public TradeGroupInfo(int groupID)
        {
            m_groupID = groupID;
        }
    }

    /// <summary>
    /// One exchange row. The constructor copies its arguments into these public fields in order,
    /// with no check on negative values or empty names.
    /// </summary>
    public class TradeInfo
    {
        public int m_id;
        public int m_groupID;
        public int m_productID;
        public string m_productName;
        public int m_productValue;
        public int m_resultID;
        public string m_resultName;
        public int m_resultValue;
        public int m_cost;

        public TradeInfo(int id, int groupID, int productID, string productName, int productValue, int resultID, string resultName, int resultValue, int cost)
        {
            m_id = id;
            m_groupID = groupID;
            m_productID = productID;
            m_productName = productName;
            m_productValue = productValue;
            m_resultID = resultID;
            m_resultName = resultName;
            m_resultValue = resultValue;
            m_cost = cost;
        }
    }
}
