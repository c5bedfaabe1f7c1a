/*
 * Reads package item rows into a TableDictionary keyed by Id and passes four display text columns
 * through StringIndexer into public static string arrays. Each PackageItemInfo keeps only the
 * integer positions into those arrays and reads its text back through these fields. The arrays and
 * the dictionary entries must therefore come from the same Load. Clear resets both.
 */
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class PackageItemTable
{
    private const string _ID = "Id";
    private const string _Name = "Name";
    private const string _UiDisplayName = "UIDisplayName";
    private const string _IconURL = "IconURL";
    private const string _ItemCount = "Count";
    private const string _BagCount = "Bag_Count";
    /// <summary>
    /// The "Reward_Count" column fills StackCount.
    /// </summary>
    private const string _StackCount = "Reward_Count";
    private const string _DisplayCount = "UIDisplayCount";
    private const string _DisplayLevel = "UIDisplayLevel";
    private const string _DisplayGrade = "UIDisplayGrade";
    private const string _GradeType = "GradeType";
    private const string _AllGet_Use = "AllGet_Use";

    private static readonly TableDictionary<int, PackageItemInfo> m_elements = new TableDictionary<int, PackageItemInfo>();

    /// <summary>
    /// Assigned at the end of Load from the indexers built during that Load; PackageItemInfo
    /// indexes into them.
    /// </summary>
    public static string[] m_uiDisplayNameStrings;
    public static string[] m_iconUrlStrings;
    public static string[] m_displayLevelStrings;
    public static string[] m_displayGradeStrings;

    public static string[] ColumnNames
    {
        get
        {
            return new[] { _ID, _Name, _UiDisplayName, _IconURL, _ItemCount, _BagCount, _StackCount, _DisplayCount, _DisplayLevel, _DisplayGrade, _GradeType, _AllGet_Use };
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');
        // Each column has its own indexer, so a position into one array means nothing for another.
        StringIndexer uiDisplayIndexer = new StringIndexer();
        StringIndexer iconUrlIndexer = new StringIndexer();
        StringIndexer displayLevelIndexer = new StringIndexer();
        StringIndexer displayGradeIndexer = new StringIndexer();
        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);
            int id = row.GetInt(_ID);
            PackageItemInfo element = new PackageItemInfo(
                id,
                row.GetString(_Name),
                uiDisplayIndexer.Add(row.GetString(_UiDisplayName)),
                iconUrlIndexer.Add(row.GetString(_IconURL)),
                displayLevelIndexer.Add(row.GetString(_DisplayLevel)),
                displayGradeIndexer.Add(row.GetString(_DisplayGrade)),
                row.GetInt(_ItemCount),
                row.GetInt(_BagCount),
                row.GetInt(_StackCount),
                row.GetInt(_DisplayCount),
                row.GetEnum<GradeType>(_GradeType),
                row.GetInt(_AllGet_Use)
                );
            // Entries are added before the string arrays are set, so their display properties
            // resolve only after the loop finishes.
            m_elements.Add(id, element);
        }
        // Assigned after every row so that each array covers every position handed out during the
        // loop.
        m_uiDisplayNameStrings = uiDisplayIndexer.ToArray();
        m_iconUrlStrings = iconUrlIndexer.ToArray();
        m_displayLevelStrings = displayLevelIndexer.ToArray();
        m_displayGradeStrings = displayGradeIndexer.ToArray();
    }

    public static PackageItemInfo Get(int id)
    {
        if (m_elements.ContainsKey(id)) return m_elements[id];

        return null;
    }

    /// <summary>
    /// Once the arrays are null, the display properties of existing PackageItemInfo objects throw
    /// until the next Load.
    /// </summary>
    public static void Clear()
    {
        m_elements.Clear();
        m_uiDisplayNameStrings = null;
        m_iconUrlStrings = null;
        m_displayLevelStrings = null;
        m_displayGradeStrings = null;
    }
}
