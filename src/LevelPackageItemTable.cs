/*
 * Loads level package rows from CSV into a static dictionary keyed by ID. Each row's ten
 * minimum-level and package-ID columns are filtered to positive values and kept in two parallel
 * lists. GetCurrentPackageItemID walks those lists from the end to pick the package for a player's
 * level, and Get returns null for an ID that was not loaded.
 */
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class LevelPackageItemInfo
{
    //공통
    public GradeType GradeType;

    /// <summary>
    /// Parallel lists in which index i of one belongs with index i of the other. Each list drops
    /// non-positive cells on its own, so the pairs stay aligned only when a row leaves the same
    /// slots blank in both columns.
    /// </summary>
    List<int> MinLevels = new List<int>();
    List<int> PackageItemIDs = new List<int>();

    public LevelPackageItemInfo(
        int index,
        string name,
        int itemCount,

        int minLevel0,
        int packageID0,

        int minLevel1,
        int packageID1,

        int minLevel2,
        int packageID2,

        int minLevel3,
        int packageID3,

        int minLevel4,
        int packageID4,

        int minLevel5,
        int packageID5,

        int minLevel6,
        int packageID6,

        int minLevel7,
        int packageID7,

        int minLevel8,
        int packageID8,

        int minLevel9,
        int packageID9,

        string iconURL,
        int bagCount,
        int stackCount,
        string displayLevel,
        string displayGrade,
        GradeType gradeType
        )
    {
        Index = index;
        Name = name;
        ItemCount = itemCount;

        // Only positive levels are kept, so an unused slot can hold 0 and the list gets shorter.
        // Entries keep column order, and the backward scan in GetCurrentPackageItemID returns the
        // highest qualifying level only when that order is ascending.
        if (minLevel0 > 0) MinLevels.Add(minLevel0);
        if (minLevel1 > 0) MinLevels.Add(minLevel1);
        if (minLevel2 > 0) MinLevels.Add(minLevel2);
        if (minLevel3 > 0) MinLevels.Add(minLevel3);
        if (minLevel4 > 0) MinLevels.Add(minLevel4);
        if (minLevel5 > 0) MinLevels.Add(minLevel5);
        if (minLevel6 > 0) MinLevels.Add(minLevel6);
        if (minLevel7 > 0) MinLevels.Add(minLevel7);
        if (minLevel8 > 0) MinLevels.Add(minLevel8);
        if (minLevel9 > 0) MinLevels.Add(minLevel9);

        if (packageID0 > 0) PackageItemIDs.Add(packageID0);
        if (packageID1 > 0) PackageItemIDs.Add(packageID1);
        if (packageID2 > 0) PackageItemIDs.Add(packageID2);
        if (packageID3 > 0) PackageItemIDs.Add(packageID3);
        if (packageID4 > 0) PackageItemIDs.Add(packageID4);
        if (packageID5 > 0) PackageItemIDs.Add(packageID5);
        if (packageID6 > 0) PackageItemIDs.Add(packageID6);
        if (packageID7 > 0) PackageItemIDs.Add(packageID7);
        if (packageID8 > 0) PackageItemIDs.Add(packageID8);
        if (packageID9 > 0) PackageItemIDs.Add(packageID9);

        IconURL = iconURL;
        BagCount = bagCount;
        StackCount = stackCount;
        DisplayLevel = displayLevel;
        DisplayGrade = displayGrade;
        GradeType = gradeType;
    }
    public int Index { get; private set; } 
    public string Name { get; private set; }
    public int ItemCount { get; private set; }
    public string IconURL { get; private set; }
    public int BagCount { get; private set; }
    public int StackCount { get; private set; }
    public string DisplayLevel { get; private set; }
    public string DisplayGrade { get; private set; }
    /// <summary>
    /// Scans from the last kept slot to the first and returns the package of the first slot whose
    /// minimum level is at or below playerLevel. With levels [1, 20, 40] and packages [101, 102,
    /// 103], level 25 skips 40, matches 20 and returns 102. Level 0 matches no slot and returns 0.
    /// </summary>
    public int GetCurrentPackageItemID(int playerLevel)
    {
        for (var i = MinLevels.Count - 1; i >= 0; i--)//9, 8, 7, ... 0
        {
            if (MinLevels[i] <= playerLevel)
            {
                return PackageItemIDs[i];
            }
        }
        return 0;
    }
}

public class LevelPackageItemTable
{
    const string _ID = "ID";
    const string _Name = "Name";
    const string _ItemCount = "Count";

    const string _Min_Level0 = "MinLevel_0";
    const string _Level_Package0 = "PackageID_0";

    const string _Min_Level1 = "MinLevel_1";
    const string _Level_Package1 = "PackageID_1";

    const string _Min_Level2 = "MinLevel_2";
    const string _Level_Package2 = "PackageID_2";

    const string _Min_Level3 = "MinLevel_3";
    const string _Level_Package3 = "PackageID_3";

    const string _Min_Level4 = "MinLevel_4";
    const string _Level_Package4 = "PackageID_4";

    const string _Min_Level5 = "MinLevel_5";
    const string _Level_Package5 = "PackageID_5";

    const string _Min_Level6 = "MinLevel_6";
    const string _Level_Package6 = "PackageID_6";

    const string _Min_Level7 = "MinLevel_7";
    const string _Level_Package7 = "PackageID_7";

    const string _Min_Level8 = "MinLevel_8";
    const string _Level_Package8 = "PackageID_8";

    const string _Min_Level9 = "MinLevel_9";
    const string _Level_Package9 = "PackageID_9";

    const string _IconURL = "IconURL";
    const string _BagCount = "Bag_Count";
    /// <summary>
    /// StackCount is read from the Reward_Count column, and ItemCount above is read from Count.
    /// </summary>
    const string _StackCount = "Reward_Count";
    /// <summary>
    /// DisplayLevel and DisplayGrade stay as raw text from the Level and Grade columns, while
    /// GradeType is parsed as an enum from its own column.
    /// </summary>
    const string _DisplayLevel = "Level";
    const string _DisplayGrade = "Grade";
    const string _GradeType = "GradeType";

    /// <summary>
    /// Keyed by each row's ID. Load uses Dictionary.Add, so a repeated ID throws, and loading twice
    /// needs Clear in between.
    /// </summary>
    static Dictionary<int, LevelPackageItemInfo> m_elements = new Dictionary<int, LevelPackageItemInfo>();

    /// <summary>
    /// Builds a new array on each access, in the same column order that Load passes to the
    /// constructor.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            return new[]
            {
                _ID,
                _Name,
                _ItemCount,
                _Min_Level0, _Level_Package0,
                _Min_Level1, _Level_Package1,
                _Min_Level2, _Level_Package2,
                _Min_Level3, _Level_Package3,
                _Min_Level4, _Level_Package4,
                _Min_Level5, _Level_Package5,
                _Min_Level6, _Level_Package6,
                _Min_Level7, _Level_Package7,
                _Min_Level8, _Level_Package8,
                _Min_Level9, _Level_Package9,

                _IconURL,
                _BagCount,
                _StackCount,
                _DisplayLevel,
                _DisplayGrade,
                _GradeType
            };
        }
    }
    /// <summary>
    /// Rows are added in file order, and an exception from any row leaves the earlier rows in the
    /// dictionary.
    /// </summary>
    public static void Load(Stream stream)
    {
        var csvData = CSVLoader.Load(stream, ',');

        for (var i = 0; i < csvData.RowCount; ++i)
        {
            var row = csvData.GetRow(i);
            // Load reads the same ID cell twice, once here as the key and once as the info's
            // Index, so the two always agree.
            var key = row.GetInt(_ID);
            var info = new LevelPackageItemInfo(
                row.GetInt(_ID),
                row.GetString(_Name),
                row.GetInt(_ItemCount),
                row.GetInt(_Min_Level0),
                row.GetInt(_Level_Package0),

                row.GetInt(_Min_Level1),
                row.GetInt(_Level_Package1),
                
                row.GetInt(_Min_Level2),
                row.GetInt(_Level_Package2),
                
                row.GetInt(_Min_Level3),
                row.GetInt(_Level_Package3),
                
                row.GetInt(_Min_Level4),
                row.GetInt(_Level_Package4),
                
                row.GetInt(_Min_Level5),
                row.GetInt(_Level_Package5),
                
                row.GetInt(_Min_Level6),
                row.GetInt(_Level_Package6),
                
                row.GetInt(_Min_Level7),
                row.GetInt(_Level_Package7),
                
                row.GetInt(_Min_Level8),
                row.GetInt(_Level_Package8),
                
                row.GetInt(_Min_Level9),
                row.GetInt(_Level_Package9),

                row.GetString(_IconURL),
                row.GetInt(_BagCount),
                row.GetInt(_StackCount),
                row.GetString(_DisplayLevel),
                row.GetString(_DisplayGrade),
                row.GetEnum<GradeType>(_GradeType)
                );

            m_elements.Add(key, info);
        }
    }
    
	/// <summary>
	/// id는 0보다 큰 수이다.
	/// </summary>
    public static LevelPackageItemInfo Get(int id)
    {
	    // Returns null instead of throwing when the ID was not loaded.
	    LevelPackageItemInfo info;
	    if (!m_elements.TryGetValue(id, out info))
	    {
		    return null;
	    }
	    return info;
    }

    public static void Clear()
    {
        // Empties the dictionary so that the next Load can add the same IDs again.
        m_elements.Clear();
    }
}
