/*
 * Loads map rows from a comma-separated table into a static dictionary keyed by MapID, plus an
 * index that groups map IDs by MapInfoKey (category and map level), and then answers lookups over
 * them. Load turns five text columns into positions from one StringIndexer per column and
 * publishes the string arrays after the last row; MapInfo's string properties read through those
 * arrays. Queries filter by map or combat type, follow NextUnLockMapIds links, and join the table
 * with Engine.Instance clear records to count stars, check unlocks and gate dungeon entry with
 * notice dialogs. Load or LoadForServer must run before any query, and Clear resets all static
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public static class MapTable
{
    /// <summary>
    /// One parsed table row. Scalar columns are public fields. The five text columns are stored as
    /// indices into MapTable's static string arrays, so SceneName, AddSceneName, Npc, MapDescTitle
    /// and MapDesc read whichever arrays the latest Load assigned, and they throw
    /// NullReferenceException before Load or after Clear.
    /// </summary>
    public class MapInfo
    {
        public MapInfoKey              Key;
        public MapID                   ID;
        public int                     Category;
        public MapType                 MapType;

        /// <summary>
        /// Position in m_sceneNameStrings, taken from the scene name indexer's Add during Load;
        /// each other m_*Index field pairs with its own array the same way.
        /// </summary>
        private readonly int           m_sceneNameIndex;
        public int                     SceneVariation;

        private readonly int           m_addSceneNameIndex;
        public string                  DisplayName;
        public string                  MapName;

        private readonly int           m_npcIndex;
        private readonly int           m_mapDescTitleIndex;
        private readonly int           m_mapDescIndex;
        public int                     RecommendLevel;
        public CombatType              CombatType;
        public int                     BlessCondition;
        public int                     IconXPosition;
        public int                     IconYPosition;

        public RewardItemInfo[]        RewardItems;
        public Exp                     RewardExp;

        public MapID[]                 NextUnLockMapIds;

        public int                     SpendTicket;
        public int                     UsingGem;

        public Gold                    MonsterGold;
        public Gold                    SemiGold;
        public Gold                    BossGold;
        public Gold                    ToadGold;
        public Gold                    BoxGold;
        public int                     RequireLevel;
        public int                     StrategyPoint;
        public bool                    UnLockStage;
        public int                     RegionID;
        public RecommendInfo           RecommendInfo;
        public Level                   CreatureLevel;
        public int                     RewardGold;
        public int                     EnterUsingGem;
        public int                     PreviousMap;
        public int                     RecordTimeNormal;
        public int                     RecordTimeBest;
        public int                     FirstRewardPoolID;
        public GradeType               Grade;

        /// <summary>
        /// Key.MapLevel holds the Map_Level column as an int; this casts it to the MapLevel enum
        /// without any range check.
        /// </summary>
        public MapLevel MapLevel
        {
            get { return (MapLevel)Key.MapLevel; }
        }

        public string SceneName
        {
            get { return m_sceneNameStrings[m_sceneNameIndex]; }
        }

        public string AddSceneName
        {
            get { return m_addSceneNameStrings[m_addSceneNameIndex]; }
        }

        public string Npc
        {
            get { return m_npcStrings[m_npcIndex]; }
        }

        public string MapDescTitle
        {
            get { return m_mapDescTitleStrings[m_mapDescTitleIndex]; }
        }

        public string MapDesc
        {
            get { return m_mapDescStrings[m_mapDescIndex]; }
        }

        public WorldMapDisplayType GetMapDisplayType
        {
            // Not cached: each read asks WorldMapCategorySelector for the display data of
            // Category, and the star and unlock checks below read it once for every map they scan.
            get { return WorldMapCategorySelector.GetMapDisplayData(Category).MapDisplayType; }
        }

        /// <summary>
        /// All arguments are positional and most are int, so a swapped pair still compiles. The
        /// order here (spendTicket after strategyPoint, grade before the reward pool ID) must match
        /// the single call in Load.
        /// </summary>
        public MapInfo(MapInfoKey key, MapID id, int category, MapType mapType,
                       int sceneNameIndex, int sceneVariation, int addSceneNameIndex,
                       string displayName, string mapName, int npcIndex, int mapDescTitleIndex, int mapDescIndex, int recommendLevel, CombatType combatType, int blessConditin, int iconXPosition, int iconYPosition,
                       RewardItemInfo[] rewardItems, Exp rewardExp,
                       MapID[] unlockMapIds, Gold monsterGold, Gold semiGold, Gold bossGold, Gold toadGold, Gold boxGold, int requireLevel, int strategyPoint, int spendTicket, int regionID, RecommendInfo recommendInfo, Level creatureLevel, int rewardGold, int enterUsingGem, int previousMap, int recordTimeNormal, int recordTimeBest, GradeType grade, int firstRewrardPoolID)
        {
            Key                    = key;
            ID                     = id;
            Category               = category;
            MapType                = mapType;
            m_sceneNameIndex       = sceneNameIndex;
            SceneVariation         = sceneVariation;
            m_addSceneNameIndex    = addSceneNameIndex;
            DisplayName            = displayName;
            MapName                = mapName;
            m_npcIndex             = npcIndex;
            m_mapDescTitleIndex    = mapDescTitleIndex;
            m_mapDescIndex         = mapDescIndex;
            RecommendLevel         = recommendLevel;
            CombatType             = combatType;
            BlessCondition         = blessConditin;
            IconXPosition          = iconXPosition;
            IconYPosition          = iconYPosition;
            RewardItems            = rewardItems;
            RewardExp              = rewardExp;
            NextUnLockMapIds       = unlockMapIds;
            MonsterGold            = monsterGold;
            SemiGold               = semiGold;
            BossGold               = bossGold;
            ToadGold               = toadGold;
            BoxGold                = boxGold;
            RequireLevel           = requireLevel;
            StrategyPoint          = strategyPoint;
            SpendTicket            = spendTicket;
            RegionID               = regionID;
            RecommendInfo          = recommendInfo;
            CreatureLevel          = creatureLevel;
            RewardGold             = rewardGold;
            EnterUsingGem          = enterUsingGem;
            PreviousMap            = previousMap;
            RecordTimeNormal       = recordTimeNormal;
            RecordTimeBest         = recordTimeBest;
            Grade                  = grade;
            FirstRewardPoolID      = firstRewrardPoolID;
        }
    }

    /// <summary>
    /// LoadForServer resolves this against the directory of the executing assembly, so the file is
    /// looked for two levels above that directory in a data folder.
    /// </summary>
    private const string ServerFilePath = "../../data/MapTable.csv";

    /// <summary>
    /// All five arrays are filled in one step at the end of Load and set to null by Clear; MapInfo
    /// instances index into them.
    /// </summary>
    private static string[] m_sceneNameStrings;
    private static string[] m_addSceneNameStrings;
    private static string[] m_npcStrings;
    private static string[] m_mapDescTitleStrings;
    private static string[] m_mapDescStrings;
        
    /// <summary>
    /// Keyed by MapID. Load uses Add, so a second row with the same ID throws ArgumentException.
    /// </summary>
    private readonly static Dictionary<MapID, MapInfo> m_table = new Dictionary<MapID, MapInfo>();
    /// <summary>
    /// Each list keeps its category's members in CSV row order, which IsLastMapInCategory relies
    /// on. A key is created only when a row passes AddToCategory's filters, so no list is ever
    /// empty.
    /// </summary>
    private readonly static Dictionary<MapInfoKey, List<MapID>> m_categoryMapIds = new Dictionary<MapInfoKey, List<MapID>>();


    /// <summary>
    /// Stars a single stage can award; GetNormalStageTotalStarCount adds this to the total for each
    /// stage it counts.
    /// </summary>
    private const int StageStarMaxCount = 3;

    #region LoadCSV
    /// <summary>
    /// Header names the CSV must contain; the same constants feed both Load and ColumnNames.
    /// </summary>
    private const string _CategoryIndex = "CategoryIndex";
    private const string _ID = "ID";
    private const string _Map_Type = "Map_Type";
    private const string _SceneName = "SceneName";
    private const string _SceneVariation = "SceneVariation";
    private const string _AddSceneName = "AddSceneName";
    private const string _DisplayName = "DisplayName";
    private const string _MapName = "MapName";
    private const string _Npc = "Npc";
    private const string _MapDescTitle = "MapDesc_Title";
    private const string _MapDesc = "MapDesc";
    private const string _RecommendLevel = "RecommendLevel";
    private const string _CombatType = "CombatType";
    private const string _BlessCondition = "BlessCondition";
    private const string _IconXPosition = "IconXPosition";
    private const string _IconYPosition = "IconYPosition";

    private const string _RewardItems = "RewardItems";
    private const string _RewardExp = "RewardExp";

    private const string _NextUnLockMap = "NextUnLockMap";

    private const string _Monster_Gold = "Monster_Gold";
    private const string _Semi_Gold = "Semi_Gold";
    private const string _Boss_Gold = "Boss_Gold";
    private const string _Toad_Gold = "Toad_Gold";
    private const string _Box_Gold = "Box_Gold";
    private const string _RequireLevel = "RequireLevel";
    private const string _StrategyPoint = "StrategyPoint";

    private const string _SpendTicket = "SpendNormalTicket";
    private const string _NextRegionID = "NextRegionID";

    private const string _Creature_Level = "Creature_Level";
    private const string _Reward_gold = "RewardGold";
    private const string _Enter_UsingGem = "SpendEnterGem";

    private const string _PreviousMap = "PreviousMap";
    private const string _RecordTimeNormal = "RecordTime_Normal";
    private const string _RecordTimeBest = "RecordTime_Best";
    private const string _Grade = "Grade";

    private const string _MapLevel = "Map_Level";
    private const string _FirstRewardPoolID = "FirstRewardPoolID";

    /// <summary>
    /// If the file is missing, File.OpenRead throws before anything is cleared. The using block
    /// disposes the stream even when Load throws part-way.
    /// </summary>
    public static void LoadForServer()
    {
        string executingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string serverFilePath        = Path.Combine(executingAssemblyPath, ServerFilePath);
        using (FileStream stream = File.OpenRead(serverFilePath))
        {
            Load(stream);
        }
    }

    /// <summary>
    /// Builds a fresh array on every read: this table's own columns in load order, followed by the
    /// columns RecommendInfo reads from the same row.
    /// </summary>
    public static string[] ColumnNames
    {
        get
        {
            List<string> columnNames = new List<string>()
            {
                _CategoryIndex,
                _ID,
                _Map_Type,
                _SceneName,
                _SceneVariation,
                _AddSceneName,
                _DisplayName,
                _MapName,
                _Npc,
                _MapDescTitle,
                _MapDesc,
                _RecommendLevel,
                _CombatType,
                _BlessCondition,
                _IconXPosition,
                _IconYPosition,
                _RewardItems,
                _RewardExp,
                _NextUnLockMap,
                _Monster_Gold,
                _Semi_Gold,
                _Boss_Gold,
                _Toad_Gold,
                _Box_Gold,
                _RequireLevel,
                _StrategyPoint,
                _SpendTicket,
                _NextRegionID,
                _Creature_Level,
                _Reward_gold,
                _Enter_UsingGem,
                _PreviousMap,
                _RecordTimeNormal,
                _RecordTimeBest,
                _Grade,
                _MapLevel,
                _FirstRewardPoolID
            };
            columnNames.AddRange(RecommendInfo.ColumnNames);
            return columnNames.ToArray();
        }
    }
    #endregion

    public static IEnumerable<MapInfo> Infos
    {
        // A live view of the dictionary, not a copy. If Load or Clear runs while a caller is still
        // enumerating it, the enumeration throws InvalidOperationException.
        get { return m_table.Values; }
    }

    public static void Load(Stream stream)
    {
        // Only the map table is emptied here. m_categoryMapIds keeps any earlier lists, so
        // reloading without Clear appends to them.
        m_table.Clear();

        CSVData data = CSVLoader.Load(stream, ',');

        // One indexer per text column. The int each Add returns is stored in MapInfo and later
        // resolved against the array the same indexer produces after the loop.
        StringIndexer sceneNameIndexer = new StringIndexer();
        StringIndexer addSceneNameIndexer = new StringIndexer();
        StringIndexer npcIndexer = new StringIndexer();
        StringIndexer mapDescTitleIndexer = new StringIndexer();
        StringIndexer mapDescIndexer = new StringIndexer();

        foreach (CSVRow row in data)
        {
            // A row with no category gets -1, which AddToCategory treats as uncategorised and
            // leaves out of the category index.
            int       categoryIndex            = row.SafeGetInt(_CategoryIndex, -1);
            MapID     id                       = MapID.Parse(row.GetString(_ID));
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name MapType
            // does not define; CombatType below is parsed the same way.
            MapType   mapType                  = (MapType)Enum.Parse(typeof(MapType), row.GetString(_Map_Type));
            string    sceneName                = row.GetString(_SceneName);
            int       sceneVariation           = row.SafeGetInt(_SceneVariation, 0);
            string    addSceneName             = row.SafeGetString(_AddSceneName, string.Empty);
            string    displayName              = row.GetString(_DisplayName);
            string    mapName                  = row.GetString(_MapName);
            string    npc                      = row.GetString(_Npc);
            string    descriptionTitle         = row.GetString(_MapDescTitle);
            string    description              = row.GetString(_MapDesc);
            int       recommendLevel           = row.GetInt(_RecommendLevel);
            CombatType combatType               = (CombatType)Enum.Parse(typeof(CombatType), row.GetString(_CombatType));
            int       blessCondition           = row.SafeGetInt(_BlessCondition, 0);
            int       iconXPosition            = row.GetInt(_IconXPosition);
            int       iconYPosition            = row.GetInt(_IconYPosition);
            // Optional columns use the Safe variants with a fallback, so missing gold or
            // experience parse as "0" and a missing reward list becomes an empty array.
            string    rewardItemsString        = row.SafeGetString(_RewardItems, string.Empty);
            Exp       rewardExp                = Exp.Parse(row.SafeGetString(_RewardExp, "0"));
            // NextUnLockMap is read as one string and split on commas by ParseMapIDs.
            MapID[]   unlockMapIds             = ParseMapIDs(row.GetString(_NextUnLockMap));
            Gold      monsterGold              = Gold.Parse(row.SafeGetString(_Monster_Gold,"0"));
            Gold      semiGold                 = Gold.Parse(row.SafeGetString(_Semi_Gold, "0"));
            Gold      bossGold                 = Gold.Parse(row.SafeGetString(_Boss_Gold, "0"));
            Gold      toadGold                 = Gold.Parse(row.SafeGetString(_Toad_Gold, "0"));
            Gold      boxGold                  = Gold.Parse(row.SafeGetString(_Box_Gold, "0"));
            int       requireLevel             = row.GetInt(_RequireLevel);
            int       strategyPoint            = row.GetInt(_StrategyPoint);
            int       spendTicket              = row.GetInt(_SpendTicket);
            int       regionID                 = row.GetInt(_NextRegionID);
            // RecommendInfo takes the whole row and reads its own columns, which is why
            // ColumnNames appends RecommendInfo.ColumnNames.
            RecommendInfo recommendInfo        = new RecommendInfo(recommendLevel, row);
            Level     creatureLevel            = new Level(row.GetInt(_Creature_Level));
            int       rewardGold               = row.GetInt(_Reward_gold);
            int       enterUsingGem            = row.GetInt(_Enter_UsingGem);
            int       previousMap              = row.GetInt(_PreviousMap);
            int       recordTimeNormal         = row.GetInt(_RecordTimeNormal);
            int       recordTimeBest           = row.GetInt(_RecordTimeBest);
            GradeType grade                    = row.GetEnum<GradeType>(_Grade);
            int mapIndex                       = row.GetInt(_MapLevel);
            // The category column and the Map_Level column together form the key used by the
            // category index and by MapInfo.MapLevel.
            MapInfoKey key                     = new MapInfoKey(categoryIndex, mapIndex);
            RewardItemInfo[] rewardItems       = ParseRewardItems(rewardItemsString);
            int firstRewrardPoolID             = row.GetInt(_FirstRewardPoolID);

            // Each text column is replaced by its indexer position here. The string arrays are not
            // yet assigned, so the new MapInfo cannot resolve SceneName until the loop ends.
            MapInfo mapInfo = new MapInfo(key, id, categoryIndex, mapType, 
                sceneNameIndexer.Add(sceneName), sceneVariation, addSceneNameIndexer.Add(addSceneName), 
                displayName, mapName, npcIndexer.Add(npc), mapDescTitleIndexer.Add(descriptionTitle), mapDescIndexer.Add(description), 
                recommendLevel, combatType, blessCondition, iconXPosition, iconYPosition, rewardItems, rewardExp, unlockMapIds, 
                monsterGold, semiGold, bossGold, toadGold, boxGold, requireLevel, strategyPoint, spendTicket, regionID, recommendInfo, creatureLevel, rewardGold, enterUsingGem, previousMap, recordTimeNormal, recordTimeBest, grade,
                firstRewrardPoolID);

            // If any row throws (a bad enum name, a duplicate ID or an unparsable number), the
            // rows already added stay in m_table while the string arrays keep their previous
            // contents.
            m_table.Add(id, mapInfo);
            AddToCategory(key, id);
        }

        // Assigned only after every row has parsed, so all MapInfo instances from this load switch
        // to the new arrays together.
        m_sceneNameStrings = sceneNameIndexer.ToArray();
        m_addSceneNameStrings = addSceneNameIndexer.ToArray();
        m_npcStrings = npcIndexer.ToArray();
        m_mapDescTitleStrings = mapDescTitleIndexer.ToArray();
        m_mapDescStrings = mapDescIndexer.ToArray();
    }

    /// <summary>
    /// Turns a comma-separated list into MapIDs in the same order, e.g. "1001,1002" gives two IDs.
    /// An empty string gives an empty array rather than null, and pieces are not trimmed before
    /// MapID.Parse.
    /// </summary>
    private static MapID[] ParseMapIDs(string ids)
    {
        List<MapID> mapIds = new List<MapID>();

        if (ids == string.Empty)
        {
            return mapIds.ToArray();
        }

        string[] mapIDStrings = ids.Split(',');
        foreach (string mapIDString in mapIDStrings)
        {
            mapIds.Add(MapID.Parse(mapIDString));
        }

        return mapIds.ToArray();
    }

    /// <summary>
    /// Adds an ID to its key's list, creating the list for the first member. Rows with category -1,
    /// an invalid ID, or a category strictly between 2000 and 3000 are skipped: 2500 is left out,
    /// while 2000 and 3000 are kept.
    /// </summary>
    private static void AddToCategory(MapInfoKey category, MapID mapID)
    {
        if (category.Category == -1 || mapID == MapID.Invalid)
        {
            return;
        }

        if ((category.Category > 2000) && (category.Category < 3000))
        {
            return;
        }

        List<MapID> mapIds;
        if (m_categoryMapIds.TryGetValue(category, out mapIds) == false)
        {
            mapIds = new List<MapID>();
            m_categoryMapIds.Add(category, mapIds);
        }

        mapIds.Add(mapID);
    }

    /// <summary>
    /// Parses comma-separated entries of the form "id" or "idxcount": "5001x3,6002" yields item
    /// 5001 with count 3 and item 6002 with count 1. An empty string yields an empty array.
    /// </summary>
    private static RewardItemInfo[] ParseRewardItems(string rewardItemsString)
    {
        List<RewardItemInfo> rewardItems = new List<RewardItemInfo>();

        if (rewardItemsString == string.Empty)
        {
            return rewardItems.ToArray();
        }

        string[] rewardItemStrings = rewardItemsString.Split(',');
        foreach (string rewardItemString in rewardItemStrings)
        {
            ItemTableID itemTableID;
            ushort      itemCount = 1;
            // An entry with more than one 'x', such as "1x2x3", splits into three parts, falls to
            // the else branch and makes int.Parse throw FormatException. A count above 65535 makes
            // ushort.Parse throw OverflowException.
            string[] separatedItemString = rewardItemString.Split('x');
            if (separatedItemString.Length == 2)
            {
                itemTableID = new ItemTableID(int.Parse(separatedItemString[0]));
                itemCount   = ushort.Parse(separatedItemString[1]);
            }
            else
            {
                itemTableID = new ItemTableID(int.Parse(rewardItemString));
            }

            rewardItems.Add(new RewardItemInfo(itemTableID, itemCount));
        }
        return rewardItems.ToArray();
    }

    /// <summary>
    /// Returns null for an ID that is not in the table instead of throwing.
    /// </summary>
    public static MapInfo Get(MapID mapID)
    {
        MapInfo mapInfo = null;
        m_table.TryGetValue(mapID, out mapInfo);

        return mapInfo;
    }

    /// <summary>
    /// Linear scan over a snapshot of the table values; the result follows the dictionary's
    /// enumeration order.
    /// </summary>
    public static MapInfo[] Get(MapType type)
    {
        List<MapInfo> mapInfo = new List<MapInfo>();
        MapInfo[] allListMapInfo = m_table.Values.ToArray();
        for (int i = 0; i < allListMapInfo.Length; i++)
        {
            if (allListMapInfo[i].MapType == type)
            {
                mapInfo.Add(allListMapInfo[i]);
            }
        }

        return mapInfo.ToArray();
    }
    /// <summary>
    /// Same scan as GetCombatTypeToInfos. Both return an empty array, never null, when nothing
    /// matches.
    /// </summary>
    public static MapInfo[] Get(CombatType type)
    {
        List< MapInfo> mapInfo = new List<MapInfo>();
        MapInfo[] allListMapInfo = m_table.Values.ToArray();
        for (int i = 0; i < allListMapInfo.Length; i++)
        {
            if (allListMapInfo[i].CombatType == type)
            {
                mapInfo.Add(allListMapInfo[i]);
            }
        }

        return mapInfo.ToArray();
    }

    /// <summary>
    /// Copies the category keys and sorts them with MapInfoKeyComparer, so the order comes from
    /// that comparer rather than from the CSV. Uncategorised rows and categories 2001 to 2999 never
    /// appear.
    /// </summary>
    public static MapInfoKey[] GetAllCategoryIndices()
    {
        MapInfoKey[] keys = m_categoryMapIds.Keys.ToArray();
        List<MapInfoKey> mapInfoKeys = new List<MapInfoKey>();
        for (int i = 0; i < keys.Length; i++)
        {
            mapInfoKeys.Add(keys[i]);
        }
        mapInfoKeys.Sort(new  MapInfoKeyComparer());

        return mapInfoKeys.ToArray();
    }

    /// <summary>
    /// Uses the dictionary indexer, so an unknown key throws KeyNotFoundException. The list
    /// returned is the stored one, and changing it changes the index.
    /// </summary>
    public static List<MapID> GetInCategory(MapInfoKey categoryIndex)
    {
        return m_categoryMapIds[categoryIndex];
    }

    /// <summary>
    /// Results are grouped by the order of the filter array, not by row order. A filter of
    /// [EliteBoss, EliteNormal] returns every EliteBoss ID of the category before any EliteNormal
    /// one, and a type listed twice adds its IDs twice.
    /// </summary>
    public static List<MapID> GetInCategory(MapInfoKey categoryIndex, MapType[] fillterType)
    {
        List<MapID> mapIDList = new List<MapID>();
        List<MapID> indexList = m_categoryMapIds[categoryIndex];

        for (int i = 0; i < fillterType.Length; i++)
        {
            mapIDList.AddRange(CurrentMapType(indexList, fillterType[i]));
        }
        return mapIDList;
    }

    /// <summary>
    /// Looks each ID up through Get and dereferences the result, so every ID in the list must still
    /// be present in m_table.
    /// </summary>
    private static List<MapID> CurrentMapType(List<MapID> datas, MapType currentType)
    {
        List<MapID> mapIDList = new List<MapID>();
        for (int i = 0; i < datas.Count; i++)
        {
            if (Get(datas[i]).MapType == currentType)
            {
                mapIDList.Add(datas[i]);
            }
        }
        return mapIDList;
    }

    /// <summary>
    /// GetInCategory throws for an unknown key rather than returning null. Because lists are never
    /// empty, Count - 1 is valid, and the last entry is the category's last row in CSV order.
    /// </summary>
    public static bool IsLastMapInCategory(MapID mapId, MapInfoKey categoryIndex)
    {
        List<MapID> mapList = GetInCategory(categoryIndex);

        return mapList != null && mapList[mapList.Count - 1] == mapId;
    }

    /// <summary>
    /// Resets every static collection. MapInfo objects a caller still holds keep their fields, but
    /// their string properties throw until the next Load.
    /// </summary>
    public static void Clear()
    {
        m_table.Clear();
        m_categoryMapIds.Clear();

        m_sceneNameStrings        = null;
        m_addSceneNameStrings     = null;
        m_npcStrings              = null;
        m_mapDescTitleStrings     = null;
        m_mapDescStrings          = null;
    }

    /// <summary>
    /// Returns null, not an empty array, for an invalid or unknown ID and for a map whose unlock
    /// list is empty or starts with MapID.Invalid. Otherwise it returns the stored array itself, so
    /// writes to it change the table.
    /// </summary>
    public static MapID[] GetNextMapIds(MapID id)
    {
        if (id == MapID.Invalid)
        {
            return null;
        }

        MapInfo mapInfo;
        if (m_table.TryGetValue(id, out mapInfo) == false)
        {
            return null;
        }

        if (mapInfo.NextUnLockMapIds.Length == 0 || mapInfo.NextUnLockMapIds[0] == MapID.Invalid)
        {
            return null;
        }

        return mapInfo.NextUnLockMapIds;
    }

    /// <summary>
    /// Reverse lookup along the unlock links: returns the first map, in enumeration order, whose
    /// NextUnLockMapIds contains mapId. The combat type is checked on that predecessor, not on
    /// mapId itself.
    /// </summary>
    public static MapID FindPrevMapInfo(MapID mapId, CombatType combatType)
    {
        if (mapId == MapID.Invalid)
        {
            return MapID.Invalid;
        }

        foreach (KeyValuePair<MapID, MapInfo> map in m_table)
        {
            for (int i = 0; i < map.Value.NextUnLockMapIds.Length; i++)
            {
                if (map.Value.NextUnLockMapIds[i] == mapId
                    && map.Value.CombatType == combatType)
                {
                    return map.Key;
                }
            }
        }

        return MapID.Invalid;
    }

    /// <summary>
    /// Follows the unlock links forward and returns the first listed target whose own CombatType
    /// matches. Targets missing from the table are skipped, and MapID.Invalid is returned when
    /// nothing matches.
    /// </summary>
    public static MapID FindNextMapInfo(MapID mapId, CombatType combatType)
    {
        if (mapId == MapID.Invalid)
        {
            return MapID.Invalid;
        }

        MapInfo mapInfo;
        if (m_table.TryGetValue(mapId, out mapInfo) == false)
        {
            return MapID.Invalid;
        }

        if (mapInfo.NextUnLockMapIds.Length == 0 || mapInfo.NextUnLockMapIds[0] == MapID.Invalid)
        {
            return MapID.Invalid;
        }

        for (int i = 0; i < mapInfo.NextUnLockMapIds.Length; i++)
        {
            MapInfo tempInfo;
            if (m_table.TryGetValue(mapInfo.NextUnLockMapIds[i], out tempInfo)
                && tempInfo.CombatType == combatType)
            {
                return mapInfo.NextUnLockMapIds[i];
            }
        }

        return MapID.Invalid;
    }

    /// <summary>
    /// Filters a snapshot of the table values by combat type in enumeration order; it never returns
    /// null.
    /// </summary>
    public static MapInfo[] GetCombatTypeToInfos(CombatType type)
    {
        MapInfo[] mapInfos = m_table.Values.ToArray();

        List<MapInfo> stageMapInfos = new List<MapInfo>();
        for (int i = 0; i < mapInfos.Length; i++)
        {
            if (mapInfos[i].CombatType == type)
            {
                stageMapInfos.Add(mapInfos[i]);
            }
        }
        return stageMapInfos.ToArray();
    }

    /// <summary>
    /// The tower level is the 1-based position of mapID among InfinityTower rows in m_table
    /// enumeration order, so the third such row is level 3. On no match, including MapID.Invalid,
    /// it logs an error and returns -1.
    /// </summary>
    public static sbyte GetInfinityTowerLevelByMapID(MapID mapID)
    {
        MapInfo[] infinityTowerMapInfos = GetCombatTypeToInfos(CombatType.InfinityTower);
        if (infinityTowerMapInfos != null && mapID != MapID.Invalid)
        {
            for (sbyte i = 0; i < infinityTowerMapInfos.Length; i++)
            {
                if (mapID.Equals(infinityTowerMapInfos[i].ID))
                {
                    return (sbyte)(i + 1); 
                }
            }
        }
        UnityEngine.Debug.LogError("Invalid infinityTowerMaps.");

        return -1;
    }

    /// <summary>
    /// Equals the -1 that GetInfinityTowerLevelByMapID returns on failure.
    /// </summary>
    public const sbyte INVALID_INFINITY_TOWER_LEVEL = -1;

    /// <summary>
    /// Counts only Normal maps whose category maps to mapType, whose Key.MapLevel equals level, and
    /// whose Category is at most EndIndex[mapLevel] for that display type. Each such stage adds 3
    /// to totalCount and its earned stars to getStarCount. For example, two stages, one cleared
    /// with Level.RawValue 1 and one uncleared, give totalCount 6 and getStarCount 2.
    /// </summary>
    public static void GetNormalStageTotalStarCount(WorldMapDisplayType mapType, int level, out int getStarCount, out int totalCount)
    {
        MapInfo[] normalInfos = GetCombatTypeToInfos(CombatType.Normal);
        getStarCount = 0;
        totalCount = 0;
        for (int i = 0; i < normalInfos.Length; i++)
        {
            if (normalInfos[i].GetMapDisplayType == mapType)
            {
                int mapLevel = normalInfos[i].Key.MapLevel;
                // The EndIndex lookup runs before the level test, so it is made for every map with
                // a matching display type, whatever its level.
                if (normalInfos[i].Category <= WorldMapCategorySelector.GetMapDisplayData(mapType).EndIndex[mapLevel]
                    && normalInfos[i].Key.MapLevel == level)
                {
                    totalCount += StageStarMaxCount;
                    getStarCount += CheckMapClearInfoClearCount(normalInfos[i].ID);
                }
            }
        }
    }

    /// <summary>
    /// Earned stars are the clear record's Level.RawValue plus one (raw 0 gives 1 star), or 0 when
    /// the player has no record for id. The first matching record wins.
    /// </summary>
    private static int CheckMapClearInfoClearCount(MapID id)
    {
        MapClearInfo[] clearInfos = Engine.Instance.MapClearInfos;
        for (int i = 0; i < clearInfos.Length; i++)
        {
            if (clearInfos[i].MapID == id)
            {
                return clearInfos[i].Level.RawValue + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// True as soon as any cleared map unlocks a map with the given display type and map level;
    /// level defaults to 0. Get results are dereferenced directly, so every cleared MapID and every
    /// valid unlock target must exist in the table.
    /// </summary>
    public static bool CheckGameModeUnLock(WorldMapDisplayType type, int level = 0)
    {
        MapClearInfo[] clearInfos = Engine.Instance.MapClearInfos;
        bool result = false;
        for (int i = 0; i < clearInfos.Length; i++)
        {
            MapInfo clearInfo = Get(clearInfos[i].MapID);
            for (int j = 0; j < clearInfo.NextUnLockMapIds.Length; j++)
            {
                if (clearInfo.NextUnLockMapIds[j] != MapID.Invalid)
                {
                    MapInfo nextMapInfo = Get(clearInfo.NextUnLockMapIds[j]);
                    if (nextMapInfo.GetMapDisplayType == type && nextMapInfo.Key.MapLevel == level)
                    {
                        return true;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// True when any cleared map's category has the given display type. As above, every cleared
    /// MapID must be in the table.
    /// </summary>
    public static bool CheckGameModeBadgeEnable(WorldMapDisplayType type)
    {
        MapClearInfo[] clearInfos = Engine.Instance.MapClearInfos;
        bool result = false;
        for (int i = 0; i < clearInfos.Length; i++)
        {
            MapInfo clearInfo = Get(clearInfos[i].MapID);
            if (clearInfo.GetMapDisplayType == type)
                return true;
        }
        return result;
    }

    /// <summary>
    /// Normal combat on a non-elite map type returns true with no checks and no dialog. Otherwise
    /// it looks at every map of combatType, narrowed to mapType only for WeekdayDungeon and Normal.
    /// It requires both that the prerequisite map is cleared and that the player's level reaches
    /// the lowest RequireLevel among those maps. A failed prerequisite shows its notice in
    /// preference to the level notice.
    /// </summary>
    public static bool IsCanOpenDungeon(CombatType combatType, MapType mapType)
    {
        if (combatType == CombatType.Normal)
        {
            if (mapType != MapType.EliteNormal && mapType != MapType.EliteBoss)
            {
                return true;
            }
        }

        MapInfo[] mapInfo = Get(combatType);
        bool canOpenDungeon = false;
        bool checkPlayerLevel = false;
        // Starting point of the minimum search. If no map qualifies it stays int.MaxValue, the
        // level check fails and the level notice is shown with that value.
        int requireLevel = int.MaxValue;
        // Only the first matching row's PreviousMap is used. -1 means there is no prerequisite.
        int prevMap = mapInfo.Where(m => !((combatType == CombatType.WeekdayDungeon || combatType == CombatType.Normal) && m.MapType != mapType))
                             .Select(m => m.PreviousMap).DefaultIfEmpty(-1).First();

        for (int i = 0; i < mapInfo.Length; i++)
        {
            // Same predicate as the Where in the prevMap query; change the two together, or the
            // prerequisite and the level will come from different sets of rows.
            if ((combatType == CombatType.WeekdayDungeon || combatType == CombatType.Normal) && mapInfo[i].MapType != mapType)
            {
                continue;
            }

            // Keeps the lowest level: rows needing 30 and 20 give 20, so a level 25 player passes.
            if (mapInfo[i].RequireLevel < requireLevel)
            {
                requireLevel = mapInfo[i].RequireLevel;
            }
        }

        // -1 means there is no prerequisite. When no map qualifies, prevMap is also -1, so this
        // check passes.
        if (prevMap == -1 || Engine.Instance.IsClearedMap(new MapID(prevMap)))
        {
            canOpenDungeon = true;
        }

        if (requireLevel <= Engine.Instance.PlayerInfo.Level.RawValue)
        {
            checkPlayerLevel = true;
        }

        if (canOpenDungeon == false)
        {
            // If the prerequisite ID is not in the table, no dialog is shown and the method still
            // returns false.
            MapInfo prevMapInfo = MapTable.Get((new MapID(prevMap)));

            if (prevMapInfo != null)
            {
                string prevMapName = UIUnitConverter.GetMapNameWithDescription(prevMapInfo);

                string canNotOpenDungeonMessage = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOpenDungeonByUnlockPreviousMap), prevMapName);
                Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    canNotOpenDungeonMessage,
                    null,
                    -1.0f,
                    string.Empty,
                    true,
                    false,
                    false);
            }
        }
        else if (checkPlayerLevel == false)
        {
            string canNotOpenDungeonLevelMessage = Util.MakeReadableLevel(requireLevel);
            Engine.Instance.UIContainer.CreateNoticeDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOpenDungeonByRequireLevel, canNotOpenDungeonLevelMessage),
                null,
                -1.0f,
                string.Empty,
                true,
                false,
                false);
        }

        return canOpenDungeon && checkPlayerLevel;
    }

    /// <summary>
    /// Same rules as the overload above, applied to a single map using its own PreviousMap and
    /// RequireLevel instead of scanning rows.
    /// </summary>
    public static bool IsCanOpenDungeon(MapInfo mapInfo)
    {
        if (mapInfo.CombatType == CombatType.Normal)
        {
            if (mapInfo.MapType != MapType.EliteNormal && mapInfo.MapType != MapType.EliteBoss)
            {
                return true;
            }
        }

        bool canOpenDungeon = false;
        bool checkPlayerLevel = false;
        int prevMap = mapInfo.PreviousMap;

        if (prevMap == -1 || Engine.Instance.IsClearedMap(new MapID(prevMap)))
        {
            canOpenDungeon = true;
        }

        // The player's level must be at least RequireLevel; an equal level is enough.
        if (Engine.Instance.PlayerInfo.Level.RawValue >= mapInfo.RequireLevel)
        {
            checkPlayerLevel = true;
        }

        if (canOpenDungeon == false)
        {
            // An unknown prerequisite ID again fails without any dialog.
            MapInfo prevMapInfo = MapTable.Get((new MapID(prevMap)));

            if (prevMapInfo != null)
            {
                string prevMapName = UIUnitConverter.GetMapNameWithDescription(prevMapInfo);

                string canNotOpenDungeonMessage = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOpenDungeonByUnlockPreviousMap), prevMapName);
                Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    canNotOpenDungeonMessage,
                    null,
                    -1.0f,
                    string.Empty,
                    true,
                    false,
                    false);
            }
        }
        else if (checkPlayerLevel == false)
        {
            
            string canNotOpenDungeonLevelMessage = Util.MakeReadableLevel(mapInfo.RequireLevel);
            Engine.Instance.UIContainer.CreateNoticeDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOpenDungeonByRequireLevel, canNotOpenDungeonLevelMessage),
                null,
                -1.0f,
                string.Empty,
                true,
                false,
                false);
        }

        return canOpenDungeon && checkPlayerLevel;
    }
}
