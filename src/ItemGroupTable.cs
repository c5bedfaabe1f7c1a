/*
 * Reads a comma-separated table into a static map from item group ID to one integer per class,
 * then answers lookups by group and class. Load empties the shared map first, so a reload replaces
 * every entry. Get returns -1 for any group before Load has run or after Clear.
 */
using System.IO;
using System.Collections.Generic;

using Assets.Script;
using Assets.Script.Common;

public class ItemGroupTable
{
    private const string _ItemGroupID = "ItemGroupID";
    private const string _Class = "Class_";
    public static Dictionary<int, int[]> m_elements = new Dictionary<int, int[]>();
    public static string[] ColumnNames
    {
        get
        {
            List<string> columnNames = new List<string>()
            {
        _ItemGroupID,
        _Class
      };

            columnNames.AddRange(RecommendInfo.ColumnNames);
            return columnNames.ToArray();
        }
    }

    public static void Load(Stream stream)
    {
        m_elements.Clear();

        CSVData csvData = CSVLoader.Load(stream, ',');
        for (int i = 0; i < csvData.RowCount; ++i)
        {
            List<int> info = new List<int>();
            CSVRow row = csvData.GetRow(i);

            int itemGroupID = row.GetInt(_ItemGroupID);
            // Reads columns Class_0 up to the configured class count, so a count of 3 gives
            // Class_0, Class_1 and Class_2.
            for (int classID = 0; classID < LocalFormulaTable.Get(LocalFormulaDataTitle.TotalClassCount).Value; ++classID)
            {
                int field = row.GetInt(_Class + classID);
                info.Add(field);
            }

            // A group ID that repeats in the file makes Add throw.
            m_elements.Add(itemGroupID, info.ToArray());
        }
    }

    public static int Get(int groupID, int classID)
    {
        int[] itemSets;
        bool isSuccess = m_elements.TryGetValue(groupID, out itemSets);
        if (!isSuccess)
        {
            return -1;
        }

        // A classID outside the loaded row's range throws.
        return itemSets[classID];
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
