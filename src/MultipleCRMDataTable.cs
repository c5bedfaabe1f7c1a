/*
 * Loads rows that pair an ID with a background URL, up to three shop table ids and a placement key
 * into a public static list. Get finds the first row with a given ID by a linear scan. The nested
 * MultipleCRMElements drops shop ids of -1, so each ShopIds list holds zero to three entries.
 */
using System.Collections.Generic;
using System.IO;

public class MultipleCRMDataTable
{
    private const string _ID = "Crm_ID";
    private const string _BackgroundURL = "Background_URL";
    private const string _ShopID0 = "Shoptable_ID_1";
    private const string _ShopID1 = "Shoptable_ID_2";
    private const string _ShopID2 = "Shoptable_ID_3";
    private const string _PlacemetKey = "PlacemetKey";

    /// <summary>
    /// Rows in file order; duplicate IDs are kept, and Get returns the earliest one.
    /// </summary>
    public static List<MultipleCRMElements> m_elements = new List<MultipleCRMElements>();
    

    public static string[] ColumnNames
    {
        get
        {
            return new[] { _ID, _BackgroundURL, _ShopID0, _ShopID1, _ShopID2, _PlacemetKey};
        }
    }
    public static void Load(Stream stream)
    {
        // A null stream leaves the list unchanged instead of throwing.
        if (stream == null) return;
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);
            int id = row.GetInt(_ID);
            string url = row.GetString(_BackgroundURL);
            int shopID0 = row.GetInt(_ShopID0);
            int shopID1 = row.GetInt(_ShopID1);
            int shopID2 = row.GetInt(_ShopID2);
            string placementKey = row.GetString(_PlacemetKey);

            MultipleCRMElements element = new MultipleCRMElements(id, url, shopID0, shopID1, shopID2, placementKey);

            // Rows are appended, so loading again without Clear doubles the entries.
            m_elements.Add(element);
        }
    }

    public static int GetTableLength ()
    {
        return m_elements.Count;
    }

    public static MultipleCRMElements Get(int id)
    {
        for (int i = 0; i < m_elements.Count; i ++)
        {
            if (m_elements[i].ID == id)
                return m_elements[i];
        }
        // Returns null when no row has this ID.
        return null;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

    public class MultipleCRMElements
    {
        public int ID;
        public string BackGroundURL;
        public List<int> ShopIds;
        public string PlacementKey;

        public MultipleCRMElements(int id, string url, int shopID0, int shopID1, int shopID2, string placementKey)
        {
            ID = id;
            BackGroundURL = url;
            ShopIds = new List<int>();

            // -1 marks an empty slot. For example, shop ids 5, -1, 7 give ShopIds [5, 7], so list
            // positions do not match column numbers.
            if (shopID0 != -1) ShopIds.Add(shopID0);
            if (shopID1 != -1) ShopIds.Add(shopID1);
            if (shopID2 != -1) ShopIds.Add(shopID2);

            PlacementKey = placementKey;
        }

    }
}
