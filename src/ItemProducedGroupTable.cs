/*
 * Loads production group rows into a static list, each row holding a group ID, a count and four
 * produced IDs, and finds a group by linear search. Load appends to the list, so reloading without
 * Clear keeps the old rows.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class ItemProducedGroupTableInfo
{
    public int ItemProducedGroupID = 0;
    public int Count = 0;
    public int[] ItemProducedIDs = null;

    public ItemProducedGroupTableInfo(int producedGroupID, int count, int producedID_0, int producedID_1, int producedID_2, int producedID_3)
    {
        ItemProducedGroupID = producedGroupID;
        Count = count;
        // All four IDs are stored whatever the value of Count.
        ItemProducedIDs = new int[] {producedID_0, producedID_1, producedID_2, producedID_3};
    }
}

public class ItemProducedGroupTable
{
    const string _ItemProduced_GroupID = "ItemProduced_GroupID";
    const string _Count = "Count";
    const string _ItemProducedID_0 = "ItemProducedID_0";
    const string _ItemProducedID_1 = "ItemProducedID_1";
    const string _ItemProducedID_2 = "ItemProducedID_2";
    const string _ItemProducedID_3 = "ItemProducedID_3";

    /// <summary>
    /// Does nothing; every member in use is static.
    /// </summary>
    public ItemProducedGroupTable()
    { }

    /// <summary>
    /// Rows keep file order, and duplicate group IDs are not rejected.
    /// </summary>
    static readonly List<ItemProducedGroupTableInfo> m_elements = new List<ItemProducedGroupTableInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[] { 
                _ItemProduced_GroupID, 
                _Count, 
                _ItemProducedID_0, 
                _ItemProducedID_1, 
                _ItemProducedID_2, 
                _ItemProducedID_3 
            };
        }
    }

    public static void Load(Stream stream)
    {
        var data = CSVLoader.Load(stream, ',');

        for (var i = 0; i < data.RowCount; i++)
        {
            var row = data.GetRow(i);

            var value = new ItemProducedGroupTableInfo(row.GetInt(_ItemProduced_GroupID), 
                row.GetInt(_Count), 
                row.GetInt(_ItemProducedID_0),
                row.GetInt(_ItemProducedID_1),
                row.GetInt(_ItemProducedID_2),
                row.GetInt(_ItemProducedID_3));

            m_elements.Add(value);
        }
    }

    /// <summary>
    /// Returns the first row with a matching group ID in load order, or null when none matches.
    /// </summary>
    public static ItemProducedGroupTableInfo GetByGroupID(int id)
    {
        for (int i = 0 ; i < m_elements.Count ; ++i)
        {
            if (m_elements[i].ItemProducedGroupID == id)
            {
                return m_elements[i];
            }
        }
        return null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
