/*
 * Reads game data tables from TextAsset assets set on a Unity component, wraps each asset's bytes
 * in a MemoryStream and hands that stream to a static table class, which keeps the parsed data.
 * Load runs every loader in a single call. LoadCoroutine runs the same loaders with one frame
 * between each, so a caller can poll LoadedCount against TotalCount to show progress. Each loader
 * adds one to the shared counter for every table stream it consumes, and a few loaders skip an
 * asset that is unassigned. Clear is static and empties the static tables without touching the
 * counter.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

/// <summary>
/// MonoBehaviour so that the TextAsset fields are serialized and can be assigned on a scene object
/// in the Inspector. The parsed data lives in static table classes, not in this component, so it
/// stays reachable after this object is gone.
/// </summary>
public class TableSet:MonoBehaviour
{
    /// <summary>
    /// This is the final LoadedCount of a full run when every optional asset is assigned. The sum
    /// works out as follows: most loaders add 1, LoadItemTable adds 2, LoadSkillTable 3,
    /// LoadAttandTable 2, LoadShopTable 4, LoadMissionTable 14, LoadRewardDescTable 2,
    /// LoadLoadingTipWordTable 2, LoadSurveyTable 2, LoadMarbleEventTable 3 and LoadGuildAgitTable
    /// 0, for a total of 121. Adding, removing or regrouping a table stream changes that sum, so
    /// this constant must be updated with it or a progress ratio will not end at exactly 1.
    /// </summary>
    public const int TotalCount = 121;

	/// <summary>
	/// Each field holds the raw bytes of one table file. Loaders read .bytes directly, so an
	/// unassigned field raises an exception inside its loader unless that loader first checks for
	/// null, as only a few near the end do.
	/// </summary>
	public TextAsset m_levelTableFile;
	public TextAsset m_itemTableFile;
    public TextAsset m_stackItemTableFile;
    public TextAsset m_itemOptionTableFile;
	public TextAsset m_itemDynamicValueTable;
	public TextAsset m_itemLevelTableFile;
	public TextAsset m_itemGradeTableFile;
	public TextAsset m_itemGradeLevelTableFile;
	public TextAsset m_itemPrefixCombineTableFile;
    public TextAsset m_mapTableFile;
    public TextAsset m_dayOfWeekTableFile;
    public TextAsset m_skillGrownTableFile;
    public TextAsset m_skillGrownLockTableFile;
    public TextAsset m_skillOptionTableFile;
    public TextAsset m_optionBuffTableFile;
    public TextAsset m_stageBlessTableFile;
    public TextAsset m_stageOptionTableFile;
    public TextAsset m_dialogTableFile;
    public TextAsset m_clearStageDialogTableFile;
    /// <summary>
    /// Read only by LoadNameTable, which feeds it to NameTable.Load.
    /// </summary>
    public TextAsset m_nameTableFale;
    /// <summary>
    /// Read by LoadAttandTable together with m_eventAttendTableFile below; both streams go into
    /// AttendTable through different entry points.
    /// </summary>
    public TextAsset m_attandTableFile;
    public TextAsset m_shopTableFile;
    /// <summary>
    /// This story-mode field and the mission fields below are all consumed by LoadMissionTable,
    /// which sends each one to its own MissionTable method.
    /// </summary>
    public TextAsset m_storyModeMissionTableFile;
    public TextAsset m_storyModeConditionTableFile;
    public TextAsset m_hiddenMissionTableFile;
    public TextAsset m_diaryMissionTableFile;
    public TextAsset m_timeLimitMissionTableFile;
    public TextAsset m_questBookMissionTableFile;
    public TextAsset m_growthPackageMissionTableFile;
    public TextAsset m_errorTableFile;
    public TextAsset m_dynamicOptionGroupTableFile;
    /// <summary>
    /// The royal rank and title tables are also read inside LoadMissionTable, not by loaders of
    /// their own.
    /// </summary>
    public TextAsset m_royalRankTableFile;
    public TextAsset m_titleTableFile;
    public TextAsset m_tutorialGuideTableFile;
    public TextAsset m_kingdomStoneTableFile;
    public TextAsset m_skillDataTableFile;
    public TextAsset m_formulaTableFile;
    /// <summary>
    /// Consumed as the second stream of LoadAttandTable, after m_attandTableFile.
    /// </summary>
    public TextAsset m_eventAttendTableFile;
    /// <summary>
    /// Goes to PackageItemTable. The level package table on the next line goes to the separate
    /// LevelPackageItemTable.
    /// </summary>
    public TextAsset m_packageItemTableFile;
    public TextAsset m_levelPackageItemTableFile;
    public TextAsset m_questionTableFile;
    public TextAsset m_disassembleTableFile;
    public TextAsset m_unusableWorldTableFile;
    /// <summary>
    /// Read together with m_rankingLeagueRewardTableFile by LoadRewardDescTable; both streams feed
    /// RewardDescTable.
    /// </summary>
    public TextAsset m_rankingRewardTableFile;
    public TextAsset m_rankingLeagueRewardTableFile;
    public TextAsset m_strategyRewardTableFile;
    public TextAsset m_timeOptionIconTableFile;
    public TextAsset m_loadingTipWordTableFile;
    /// <summary>
    /// Paired with m_loadingTipWordTableFile in LoadLoadingTipWordTable and passed to
    /// LoadingTipTable.LoadImages.
    /// </summary>
    public TextAsset m_loadingTipImageTableFile;
    public TextAsset m_uiStringTable;
    public TextAsset m_linkShopTableFile;
    public TextAsset m_guildAttendRewardTableFile;
    public TextAsset m_guildLevelTableFile;
    public TextAsset m_guildFormulaTableFile;
    public TextAsset m_guildGradeTableFile;
    public TextAsset m_guildShopUpgradeTableFile;
    public TextAsset m_packageCommonTableFile;
    public TextAsset m_itemProducedTableFile;
    public TextAsset m_hallOfFameTableFile;
    public TextAsset m_eventTextTable;
    public TextAsset m_localFormulaTable;
    public TextAsset m_accumulatedExtinctTableFile;
    public TextAsset m_expandExtinctTicketTableFile;
    /// <summary>
    /// Read by LoadSequentialShopProductTable into SequentialShopProductTable.
    /// </summary>
    public TextAsset m_SequentialShopProductTableFile;
    public TextAsset m_ItemProducedGroupTable;
    public TextAsset m_eliteCoopMatchingTable;
    public TextAsset m_eliteStageTableFile;
    public TextAsset m_multipleCRMTableFile;
    public TextAsset m_AccessoriesSelectTableFile;
    public TextAsset m_optionDescriptionTableFile;
    public TextAsset m_optionChoiceTableFile;
    public TextAsset m_guildFlagTableFile;
    public TextAsset m_guildFlagMainMarkTableFile;
    public TextAsset m_guildFlagSubMarkTableFile;
    public TextAsset m_guildRankingRewardTableFile;
    public TextAsset m_treasureBoxOpenCostTableFile;
    public TextAsset m_treasureBoxRewardTableFile;
    public TextAsset m_costumeLevelTableFile;
    /// <summary>
    /// Read by LoadCostumeInfoTable, which passes it to ShopInformationTable.Load.
    /// </summary>
    public TextAsset m_shopGuideTable;
    public TextAsset m_guildBattleTimeTableFile;
    public TextAsset m_exploreDialogTable;
    public TextAsset m_exploreConditionTable;
    public TextAsset m_exploreEventActionTable;
    /// <summary>
    /// Consumed inside LoadMissionTable by MissionTable.LoadExploration.
    /// </summary>
    public TextAsset m_explorationMissioneTableFile;
    public TextAsset m_explorationMonsterTable;
    public TextAsset m_exploreCreatureLvTable;
    /// <summary>
    /// This field and m_guildShopTableFile are the third and second of the four streams
    /// LoadShopTable reads.
    /// </summary>
    public TextAsset m_blackMarketShopTableFile;
    public TextAsset m_guildShopTableFile;

    /// <summary>
    /// Passed to GachaTable.Load by LoadGachaAllTable.
    /// </summary>
    public TextAsset m_gachaAllTableFile;
    public TextAsset m_itemPoolTableFile;
    public TextAsset m_petGradeTableFile;
    /// <summary>
    /// The mastery fields feed three different targets: SkillMasteryTable,
    /// OptionTable.LoadSkillMasteryOptionTable and OptionBuffTable.LoadTable.
    /// </summary>
    public TextAsset m_skillMasteryTable;
    public TextAsset m_skillMasteryOptionTable;
    public TextAsset m_skillMasteryAbilityTable;
    public TextAsset m_itemGroupTable;
    /// <summary>
    /// Read by LoadHireEquipTable into HeirEquipItemTable.
    /// </summary>
    public TextAsset m_heirEquipTable;
    public TextAsset m_updateGuideTable;

    public TextAsset m_dispatchMapTable;
    public TextAsset m_dispatchRewardTable;

    /// <summary>
    /// Consumed by LoadMissionTable through MissionTable.LoadSealedBookTable.
    /// </summary>
    public TextAsset m_sealedBookTableFile;
    public TextAsset m_mileageTableFile;
    public TextAsset m_selectedItemTableFile;
    /// <summary>
    /// Of the fields from here to m_elementalTable, all but m_shopGuildAgitTable and
    /// m_guildAgitTable are null-checked by their loaders. An unassigned one is skipped and leaves
    /// LoadedCount below TotalCount.
    /// </summary>
    public TextAsset m_guildWarFareSkillLevelTable;
    /// <summary>
    /// Read by LoadShopTable as its fourth stream, with no null check.
    /// </summary>
    public TextAsset m_shopGuildAgitTable;
    public TextAsset m_guildAgitTable;
    public TextAsset m_guildTerritoryTable;
    public TextAsset m_guildWarFareSkillTable;
    public TextAsset m_accrueRewardTable;
    public TextAsset m_selectedRuneTable;
    public TextAsset m_elementalTable;

    /// <summary>
    /// The trade and stage element tables have no null check in their loaders.
    /// </summary>
    public TextAsset m_tradeTable;
    public TextAsset m_stageElementTable;

    /// <summary>
    /// The survey and marble fields are each checked for null separately, so any subset of them can
    /// be left empty.
    /// </summary>
    public TextAsset m_surveyTable;
    public TextAsset m_surveyRewardTable;

    public TextAsset m_marbleBoardTable;
    public TextAsset m_marbleFinishTable;
    public TextAsset m_marblePointTable;
    /// <summary>
    /// Read first inside LoadItemTable, before the item table itself, with no null check.
    /// </summary>
    public TextAsset m_limitItemTable;

    /// <summary>
    /// The three guardian mission fields are read inside LoadMissionTable, without null checks.
    /// m_adjustInfoTable is read by LoadAdjustEventInfoTable.
    /// </summary>
    public TextAsset m_guardianMissionTableFile;
    public TextAsset m_adjustInfoTable;
    public TextAsset m_guardianPreviousMissionTableFile;
    public TextAsset m_guardianPrevious2MissionTableFile;

	/// <summary>
	/// Progress counter shared by every loader. Load and LoadCoroutine reset it to zero, and only
	/// loaders raise it. Clear is static and leaves it unchanged.
	/// </summary>
	private int m_loadedCount;

	/// <summary>
	/// To get progress, divide this value by TotalCount as a float. After LoadLevelTable,
	/// LoadItemOptionTable and LoadItemTable the count is 4 (the item loader adds 2), which is
	/// about 0.033 of 121.
	/// </summary>
	public int LoadedCount
	{
		get { return m_loadedCount; }
	}
	
	/// <summary>
	/// Runs every loader synchronously in one frame. If an asset is unassigned and its loader lacks
	/// a null check, the exception leaves Load at that point. The tables loaded so far stay filled,
	/// and LoadedCount shows how far it got.
	/// </summary>
	public void Load()
	{
		// Resetting here means a second call counts from zero again rather than passing
		// TotalCount.
		m_loadedCount = 0;

		// The level, item option and item tables come first in both Load and LoadCoroutine. The
		// rest run in nearly the same order, though a few, such as the dynamic option group and
		// formula tables, sit at different points in the coroutine.
		LoadLevelTable();
		LoadItemOptionTable();
		LoadItemTable();
        LoadStageOptionTable();

		LoadStackItemTable();
		LoadItemDynamicValueTable();
		LoadItemLevelTable();
		LoadItemGradeTable();
		LoadItemGradeLevelTable();
		LoadItemPrefixCombineTable();

        LoadMapTable();
        LoadDayOfWeek();
        LoadSkillTable();
        LoadOptionBuffTable();

        LoadStageBlessTable();
        LoadDialogTable();
        LoadClearStageDialogTable();
        LoadNameTable();
        LoadAttandTable();
        LoadShopTable();
        LoadErrorTable();
        // After the ErrorTable load the counter stands at 28, and this call raises it to 42
        // because it consumes fourteen streams.
        LoadMissionTable();
        LoadTutorialGuideTable();
        LoadKingdomStoneTable();
        LoadSkillDataTable();
        // Here the dynamic option group table loads after SkillDataTable. LoadCoroutine loads it
        // right after the mission tables instead.
        LoadDynamicOptionGroupTable();
        LoadFormulaTable();
        LoadLocalFormulaTable();
        LoadPackageItemTable();
        LoadLevelPackageItemTable();
        LoadQuestionTable();
        LoadDisassembleTable();
        LoadUnusableWorldTable();
        // Two streams, for ranking and league ranking rewards, so this adds 2.
        LoadRewardDescTable();
        LoadStrategyRewardTable();
        LoadTimeOptionIconTable();

        LoadLoadingTipWordTable();
        LoadUIStringTable();
        LoadLinkShopTable();
        LoadGuildAttendRewardTable();
        LoadGuildFormulaTable();
        LoadGuildLevelTable();
        LoadGuildGradeTable();
        LoadGuildShopUpgradeTable();

        LoadPackageCommonTable();
        LoadHallOfFameTable();
        LoadEventTextTable();

        LoadAccumulatedExtinctTable();
        LoadExpandExtinctTicketTable();
        LoadSequentialShopProductTable();
        LoadItemProducedGroupTable();
        LoadItemProducedTable();
        LoadEliteCoopMatchingTable();
        LoadEliteStageTable();

        LoadMultipleCRMDataTable();
        LoadOptionDescriptionTable();
        LoadOptionChoiceTable();
        LoadAccessoriesSelectTableFile();

        LoadGuildFlagTable();
        LoadGuildFlagMainMarkTable();
        LoadGuildFlagSubMarkTable();
        LoadGuildRankingRewardTable();
        LoadTreasureBox_OpenCostTable();
        LoadTreasureBox_RewardTable();
        LoadCostumeLevelTable();
        // Despite the name, this reads m_shopGuideTable into ShopInformationTable.
        LoadCostumeInfoTable();
        LoadGuildBattleTimeTable();
        LoadExploreDialogTable();
        LoadExploreConditionTable();
        LoadExploreEventActionTable();
        LoadExplorationMonsterTable();
        LoadExploreCreatureLvTable();

        LoadGachaAllTable();
        LoadItemPoolTable();
        LoadPetGradeTable();
        LoadSkillMasterTable();
        LoadSkillMasteryOptionTable();
        LoadSkillMasteryAbilityTable();
        LoadItemGroupTable();
        LoadHireEquipTable();
        LoadUpdateGuideTable();

        LoadDispatchMapTable();
        LoadDispatchRewardTable();

        LoadMileageTable();
        LoadSelectedItemTable();
        // From here on, several loaders return early on a null asset, so in a build with some of
        // these unassigned the final count falls short of TotalCount.
        LoadGuildWarFareSkillLevelTable();
        LoadGuildAgitTable();
        LoadGuildTerritoryTable();
        LoadGuildWarFareSkillTable();
        LoadAccrueRewardTable();
        LoadSelectedRuneTable();
        LoadElementalTable();

        LoadTradeTable();
        LoadStageElementTable();
        LoadSurveyTable();
        LoadMarbleEventTable();
        LoadAdjustEventInfoTable();
	}

    /// <summary>
    /// Same loaders as Load, run inside a Unity coroutine. Each yield return null suspends until
    /// the next frame, so each frame does at most one loader and a loading screen can redraw
    /// between them. Start it with StartCoroutine and read LoadedCount while it runs. An exception
    /// in any loader ends the coroutine, and the later tables are never loaded.
    /// </summary>
    public IEnumerator LoadCoroutine()
    {
        // The reset happens when the coroutine first runs, not when the enumerator is created,
        // because an iterator body only executes on the first MoveNext.
        m_loadedCount = 0;

        LoadLevelTable();
        // Yielding null rather than a wait object resumes on the next frame. After this first
        // resume, LoadedCount already reads 1.
        yield return null;
        LoadItemOptionTable();
        yield return null;
        LoadItemTable();
        // LoadItemTable adds two, so at this point the counter reads 4.
        yield return null;
        LoadStageOptionTable();
        yield return null;
        LoadStackItemTable();
        yield return null;
        LoadItemDynamicValueTable();
        yield return null;
        LoadItemLevelTable();
        yield return null;
        LoadItemGradeTable();
        yield return null;
        LoadItemGradeLevelTable();
        yield return null;
        LoadItemPrefixCombineTable();
        yield return null;
        LoadMapTable();
        yield return null;
        LoadDayOfWeek();
        yield return null;
        LoadSkillTable();
        yield return null;
        LoadOptionBuffTable();
        yield return null;
        LoadStageBlessTable();
        yield return null;
        LoadDialogTable();
        yield return null;
        LoadClearStageDialogTable();
        yield return null;
        LoadNameTable();
        yield return null;
        LoadAttandTable();
        yield return null;
        LoadShopTable();
        yield return null;
        LoadErrorTable();
        yield return null;
        LoadMissionTable();
        // With the fourteen mission streams added, the counter reads 42 here.
        yield return null;
        LoadDynamicOptionGroupTable();
        yield return null;
        LoadTutorialGuideTable();
        yield return null;
        LoadKingdomStoneTable();
        yield return null;
        LoadSkillDataTable();
        yield return null;
        LoadPackageItemTable();
        yield return null;
        LoadLevelPackageItemTable();
        yield return null;
        LoadQuestionTable();
        yield return null;
        LoadDisassembleTable();
        yield return null;
        LoadUnusableWorldTable();
        yield return null;
        LoadRewardDescTable();
        yield return null;
        LoadStrategyRewardTable();
        yield return null;
        LoadTimeOptionIconTable();
        yield return null;
        LoadFormulaTable();
        yield return null;
        LoadLocalFormulaTable();
        yield return null;
        LoadLoadingTipWordTable();
        yield return null;
        LoadUIStringTable();
        yield return null;
        LoadGuildAttendRewardTable();
        yield return null;
        LoadGuildFormulaTable();
        yield return null;
        LoadGuildLevelTable();
        yield return null;
        LoadGuildGradeTable();
        yield return null;
        LoadGuildShopUpgradeTable();
        yield return null;
        LoadLinkShopTable();
        yield return null;
        LoadPackageCommonTable();
        yield return null;
        LoadHallOfFameTable();
        yield return null;
        LoadEventTextTable();
        yield return null;
        LoadAccumulatedExtinctTable();
        yield return null;
        LoadExpandExtinctTicketTable();
        yield return null;
        LoadSequentialShopProductTable();
        yield return null;
        LoadItemProducedGroupTable();
        yield return null;
        LoadItemProducedTable();
        yield return null;
        LoadEliteCoopMatchingTable();
        yield return null;
        LoadEliteStageTable();
        yield return null;
        LoadMultipleCRMDataTable();
        yield return null;
        LoadOptionDescriptionTable();
        yield return null;
        LoadOptionChoiceTable();
        yield return null;
        LoadAccessoriesSelectTableFile();
        yield return null;
        LoadGuildFlagTable();
        yield return null;
        LoadGuildFlagMainMarkTable();
        yield return null;
        LoadGuildFlagSubMarkTable();
        yield return null;
        LoadGuildRankingRewardTable();
        yield return null;
        LoadTreasureBox_OpenCostTable();
        yield return null;
        LoadTreasureBox_RewardTable();
        yield return null;
        LoadCostumeLevelTable();
        yield return null;
        LoadCostumeInfoTable();
        yield return null;
        LoadGuildBattleTimeTable();
        yield return null;
        LoadExploreDialogTable();
        yield return null;
        LoadExploreConditionTable();
        yield return null;
        LoadExploreEventActionTable();
        yield return null;
        LoadExplorationMonsterTable();
        yield return null;
        LoadExploreCreatureLvTable();
        yield return null;
        LoadGachaAllTable();
        yield return null;
        LoadItemPoolTable();
        yield return null;
        LoadPetGradeTable();
        yield return null;
        LoadSkillMasterTable();
        yield return null;
        LoadSkillMasteryOptionTable();
        yield return null;
        LoadSkillMasteryAbilityTable();
        yield return null;
        LoadItemGroupTable();
        yield return null;
        LoadHireEquipTable();
        yield return null;
        LoadUpdateGuideTable();
        yield return null;
        LoadDispatchMapTable();
        yield return null;
        LoadDispatchRewardTable();
        yield return null;
        LoadMileageTable();
        yield return null;
        LoadSelectedItemTable();
        yield return null;
        LoadGuildWarFareSkillLevelTable();
        yield return null;
        LoadGuildAgitTable();
        yield return null;
        LoadGuildTerritoryTable();
        yield return null;
        LoadGuildWarFareSkillTable();
        yield return null;
        LoadAccrueRewardTable();
        yield return null;
        LoadSelectedRuneTable();
        yield return null;
        LoadElementalTable();
        yield return null;
        LoadTradeTable();
        yield return null;
        LoadStageElementTable();
        yield return null;
        LoadSurveyTable();
        yield return null;
        LoadMarbleEventTable();
        yield return null;
        LoadAdjustEventInfoTable();
        // The final yield lets a frame pass after the last table, so an observer can see
        // LoadedCount at its final value before the coroutine reports completion.
        yield return null;
    }

	/// <summary>
	/// Has no null guard, unlike LoadElementalTable. Adds 1.
	/// </summary>
	private void LoadStageElementTable()
	{
		// Each loader follows this pattern. The MemoryStream wraps the asset's byte array, and the
		// using block disposes it as soon as the table's Load returns, so that Load must finish
		// reading before it returns.
		using (var stream = new MemoryStream(m_stageElementTable.bytes))
		{
			StageElementTable.Load(stream);
			m_loadedCount++;
        }
	}

	private void LoadTradeTable()
	{
		using (var stream = new MemoryStream(m_tradeTable.bytes))
		{
			TradeTable.Load(stream);
			m_loadedCount++;
        }
	}

	/// <summary>
	/// Feeds m_skillMasteryTable to SkillMasteryTable.
	/// </summary>
	private void LoadSkillMasterTable()
    {
        using (var stream = new MemoryStream(m_skillMasteryTable.bytes))
        {
            SkillMasteryTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// OptionTable also receives item, stage and skill option streams from other loaders. This one
    /// adds the skill mastery options.
    /// </summary>
    private void LoadSkillMasteryOptionTable()
    {
        using (var stream = new MemoryStream(m_skillMasteryOptionTable.bytes))
        {
            OptionTable.LoadSkillMasteryOptionTable(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Sends the mastery ability bytes to OptionBuffTable.LoadTable, the same entry point
    /// LoadOptionBuffTable uses. The result depends on how that method treats a second stream. In
    /// both load paths, the option buff table is loaded first.
    /// </summary>
    private void LoadSkillMasteryAbilityTable()
    {
        using (var stream = new MemoryStream(m_skillMasteryAbilityTable.bytes))
        {
            OptionBuffTable.LoadTable(stream);
            m_loadedCount++;
        }
    }
    
    private void LoadItemGroupTable()
    {
        using (var stream = new MemoryStream(m_itemGroupTable.bytes))
        {
            ItemGroupTable.Load(stream);
            m_loadedCount++;
        }
    }
	/// <summary>
	/// Loads the open-cost data into TreasureBox_OpenCostTable. The reward table follows directly
	/// after it in both load paths.
	/// </summary>
	private void LoadTreasureBox_OpenCostTable()
    {
		using (var stream = new MemoryStream(m_treasureBoxOpenCostTableFile.bytes))
		{
			TreasureBox_OpenCostTable.Load(stream);
			m_loadedCount++;
        }
	}

    private void LoadTreasureBox_RewardTable()
    {
        using (var stream = new MemoryStream(m_treasureBoxRewardTableFile.bytes))
		{
			TreasureBox_RewardTable.Load(stream);
			m_loadedCount++;
        }
	}
	
	/// <summary>
	/// Each item-related loader from here to LoadItemDynamicValueTable feeds a separate static
	/// table and adds 1.
	/// </summary>
	private void LoadItemLevelTable()
	{
		using (var stream = new MemoryStream(m_itemLevelTableFile.bytes))
		{
			ItemLevelTable.Load(stream);
			m_loadedCount++;
		}
	}

	private void LoadItemGradeTable()
	{
		using (var stream = new MemoryStream(m_itemGradeTableFile.bytes))
		{
			ItemGradeTable.Load(stream);
			m_loadedCount++;
		}
	}

	private void LoadItemGradeLevelTable()
	{
		using (var stream = new MemoryStream(m_itemGradeLevelTableFile.bytes))
		{
			ItemGradeLevelTable.Load(stream);
			m_loadedCount++;
		}
	}

	private void LoadItemPrefixCombineTable()
	{
		using (var stream = new MemoryStream(m_itemPrefixCombineTableFile.bytes))
		{
			ItemPrefixCombineTable.Load(stream);
			m_loadedCount++;
		}
	}

	private void LoadItemDynamicValueTable()
	{
		using (var stream = new MemoryStream(m_itemDynamicValueTable.bytes))
		{
			ItemDynamicValueTable.Load(stream);
			m_loadedCount++;
		}
	}
	
	/// <summary>
	/// This is the first loader in both Load and LoadCoroutine.
	/// </summary>
	private void LoadLevelTable()
	{
		using (var stream = new MemoryStream(m_levelTableFile.bytes))
        {
            // Fully qualified with ServerLibrary.Packets, as are the skill grown tables and the
            // matching Clear calls.
            ServerLibrary.Packets.LevelTable.Load(stream);
        }

		// The increment sits after the using block instead of inside it. The effect is the same,
		// because an exception thrown inside the block skips this line too.
		m_loadedCount++;
	}

    /// <summary>
    /// Adds the option buff stream to OptionBuffTable. LoadSkillMasteryAbilityTable later calls the
    /// same method.
    /// </summary>
    private void LoadOptionBuffTable()
    {
        using (var stream = new MemoryStream(m_optionBuffTableFile.bytes))
        {
            OptionBuffTable.LoadTable(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// The first of four loaders that write into OptionTable. The others are the stage, skill and
    /// skill mastery option loaders.
    /// </summary>
    private void LoadItemOptionTable()
    {
        using (var stream = new MemoryStream(m_itemOptionTableFile.bytes))
        {
            OptionTable.LoadItemOptionTable(stream);
            m_loadedCount++;
        }
    }

	/// <summary>
	/// Reads two streams in a fixed order and adds 2. LimitItemTable is filled before ItemTable,
	/// and it has no loader of its own.
	/// </summary>
	private void LoadItemTable()
	{
		using (var stream = new MemoryStream(m_limitItemTable.bytes))
		{
			LimitItemTable.Load(stream);
			m_loadedCount++;
		}

		using (var stream = new MemoryStream(m_itemTableFile.bytes))
        {
            ItemTable.Load(stream);
            m_loadedCount++;
        }
	}

    private void LoadStackItemTable()
    {
        using (var stream = new MemoryStream(m_stackItemTableFile.bytes))
        {
            StackItemTable.Load(stream);
            m_loadedCount++;
        }
    }

	private void LoadDynamicOptionGroupTable()
	{
		using (var stream = new MemoryStream(m_dynamicOptionGroupTableFile.bytes))
		{
			DynamicOptionGroupTable.Load(stream);
			m_loadedCount++;
        }
	}

    private void LoadMapTable()
    {
        using (var stream = new MemoryStream(m_mapTableFile.bytes))
        {
            MapTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Loads the day-of-week data into DayOfWeekTable.
    /// </summary>
    private void LoadDayOfWeek()
    {
        using (MemoryStream stream = new MemoryStream(m_dayOfWeekTableFile.bytes)) {
            DayOfWeekTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads three streams and adds 3. The first two go to the explicitly qualified skill grown and
    /// skill grown lock tables, and the third goes to OptionTable.LoadSkillOptionTable.
    /// </summary>
    private void LoadSkillTable()
    {
        using (var stream = new MemoryStream(m_skillGrownTableFile.bytes))
        {
            ServerLibrary.Packets.SkillGrownTable.Load(stream);
            m_loadedCount++;
        }

        using (var stream = new MemoryStream(m_skillGrownLockTableFile.bytes))
        {
            ServerLibrary.Packets.SkillGrownLockTable.Load(stream);
            m_loadedCount++;
        }

        using (var stream = new MemoryStream(m_skillOptionTableFile.bytes))
        {
            OptionTable.LoadSkillOptionTable(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Calls StageBlessTable.LoadStageBlessTable, not a method named Load.
    /// </summary>
    private void LoadStageBlessTable()
    {
        using (var stream = new MemoryStream(m_stageBlessTableFile.bytes)) {
            StageBlessTable.LoadStageBlessTable(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Writes stage options into OptionTable. Both paths call this right after LoadItemTable.
    /// </summary>
    private void LoadStageOptionTable()
    {
        using (var stream = new MemoryStream(m_stageOptionTableFile.bytes))
        {
            OptionTable.LoadStageOptionTable(stream);
            m_loadedCount++;
        }
    }
    /// <summary>
    /// Public, unlike most loaders, so it can be called on its own. Doing so also raises
    /// LoadedCount, which a progress display would then count on top of a full load.
    /// </summary>
    public void LoadDialogTable()
    {
        using (MemoryStream stream = new MemoryStream(m_dialogTableFile.bytes)) {
            DialogTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Public as well, and it increments the shared counter in the same way.
    /// </summary>
    public void LoadClearStageDialogTable()
    {
        using (MemoryStream stream = new MemoryStream(m_clearStageDialogTableFile.bytes)) {
            ClearStageDialogTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Public. Reads m_nameTableFale into NameTable.
    /// </summary>
    public void LoadNameTable()
    {
        using (MemoryStream stream = new MemoryStream(m_nameTableFale.bytes)) {
            NameTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Has no access modifier, so it is private. Reads the regular attend stream first, then the
    /// event attend stream through AttendTable.EventAttendLoad, and adds 2.
    /// </summary>
    void LoadAttandTable()
    {
        using (MemoryStream stream = new MemoryStream(m_attandTableFile.bytes)) {
            AttendTable.Load(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_eventAttendTableFile.bytes)) {
            AttendTable.EventAttendLoad(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads four streams into ShopTable through distinct methods: the main shop, the guild shop,
    /// the black market and the guild agit shop. Adds 4.
    /// </summary>
    private void LoadShopTable()
    {
        using (var stream = new MemoryStream(m_shopTableFile.bytes)) {
				ShopTable.Load(stream);
            m_loadedCount++;
        }
        using (var stream = new MemoryStream(m_guildShopTableFile.bytes))
        {
            ShopTable.LoadGuildShop(stream);
            m_loadedCount++;
        }
        using (var stream = new MemoryStream(m_blackMarketShopTableFile.bytes))
        {
            ShopTable.LoadBlackMarket(stream);
            m_loadedCount++;
        }
        using (var stream = new MemoryStream(m_shopGuildAgitTable.bytes)) {
            ShopTable.LoadGuildAgitShop(stream);
            m_loadedCount++;
        }
    }

	/// <summary>
	/// Private by default, since it has no modifier. Loads m_multipleCRMTableFile into
	/// MultipleCRMDataTable.
	/// </summary>
	void LoadMultipleCRMDataTable()
	{
        using (MemoryStream stream = new MemoryStream(m_multipleCRMTableFile.bytes))
        {
            MultipleCRMDataTable.Load(stream);
            m_loadedCount++;
        }
	}

    private void LoadErrorTable()
    {
        using (MemoryStream stream = new MemoryStream(m_errorTableFile.bytes)) {
            ErrorTable.Load( stream );
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Feeds fourteen streams into MissionTable, one call per mission kind, and adds 14. The story
    /// mode condition stream is read before the story mode mission stream. Keep the sequence when
    /// inserting new mission kinds, since every call writes to the same MissionTable state.
    /// </summary>
    private void LoadMissionTable()
    {
        using ( var stream = new MemoryStream( m_storyModeConditionTableFile.bytes ) )
        {
            MissionTable.LoadStroyModeCondition( stream );
            m_loadedCount++;
        }

        using ( var stream = new MemoryStream( m_diaryMissionTableFile.bytes ) )
        {
            MissionTable.LoadDiary( stream );
            m_loadedCount++;
        }

        using ( var stream = new MemoryStream( m_timeLimitMissionTableFile.bytes ) )
        {
            MissionTable.LoadTimeLimit( stream );
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_questBookMissionTableFile.bytes))
        {
            MissionTable.LoadQuestBook(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_royalRankTableFile.bytes))
        {
            MissionTable.LoadRoyalRank(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_titleTableFile.bytes))
        {
            MissionTable.LoadTitle(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_storyModeMissionTableFile.bytes))
        {
            MissionTable.LoadStoryMode(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_hiddenMissionTableFile.bytes))
        {
            MissionTable.LoadHiddenMission(stream);
            m_loadedCount++;
        }

		using (MemoryStream stream = new MemoryStream(m_growthPackageMissionTableFile.bytes))
		{
			MissionTable.LoadGrowthPackageTable (stream);
			m_loadedCount++;
		}

        using (MemoryStream stream = new MemoryStream(m_explorationMissioneTableFile.bytes))
        {
            MissionTable.LoadExploration(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_sealedBookTableFile.bytes))
        {
            MissionTable.LoadSealedBookTable(stream);
            m_loadedCount++;
        }
        // The three guardian mission streams run last: current, previous, then the one before
        // that.
        using(MemoryStream stream = new MemoryStream(m_guardianMissionTableFile.bytes))
        {
            MissionTable.LoadGuardianMissionkTable(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_guardianPreviousMissionTableFile.bytes))
        {
            MissionTable.LoadGuardianPreviousMissionkTable(stream);
            m_loadedCount++;
        }

        using (MemoryStream stream = new MemoryStream(m_guardianPrevious2MissionTableFile.bytes))
        {
            MissionTable.LoadGuardianPrevious2MissionkTable(stream);
            m_loadedCount++;
        }
        
    }

    private void LoadTutorialGuideTable()
    {
        using (MemoryStream stream = new MemoryStream(m_tutorialGuideTableFile.bytes)) {
            TutorialGuideTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadKingdomStoneTable()
    {
        using (MemoryStream stream = new MemoryStream(m_kingdomStoneTableFile.bytes)) {
            KingdomStoneTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadSkillDataTable()
    {
        using (MemoryStream stream = new MemoryStream(m_skillDataTableFile.bytes)) {
            SkillDataTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// FormulaTable and LocalFormulaTable are filled by separate loaders from separate assets.
    /// </summary>
    private void LoadFormulaTable()
    {
        using (MemoryStream stream = new MemoryStream(m_formulaTableFile.bytes)) {
            FormulaTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadLocalFormulaTable()
    {
        using (var stream = new MemoryStream(m_localFormulaTable.bytes))
        {
            LocalFormulaTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadPackageItemTable()
    {
        using (MemoryStream stream = new MemoryStream(m_packageItemTableFile.bytes)) {
            PackageItemTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Writes into LevelPackageItemTable, separate from PackageItemTable.
    /// </summary>
    private void LoadLevelPackageItemTable()
    {
        using (MemoryStream stream = new MemoryStream(m_levelPackageItemTableFile.bytes)) {
            LevelPackageItemTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadQuestionTable()
    {
        using (MemoryStream stream = new MemoryStream(m_questionTableFile.bytes)) {
            QuestionTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadDisassembleTable()
    {
        using (MemoryStream stream = new MemoryStream(m_disassembleTableFile.bytes)) {
            DisassembleTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadUnusableWorldTable()
    {
        using (MemoryStream stream = new MemoryStream(m_unusableWorldTableFile.bytes))
        {
            UnusableWorldTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Adds 2. The ranking reward stream goes to RewardDescTable.Load, and the league ranking
    /// stream to LoadLeagueRankingReward.
    /// </summary>
    private void LoadRewardDescTable(){
        using ( MemoryStream stream = new MemoryStream( m_rankingRewardTableFile.bytes ) ){
            RewardDescTable.Load( stream );
            m_loadedCount++;
        }
        using ( MemoryStream stream = new MemoryStream( m_rankingLeagueRewardTableFile.bytes ) ) {
            RewardDescTable.LoadLeagueRankingReward( stream );
            m_loadedCount++;
        }
    }

    private void LoadStrategyRewardTable()
    {
        using ( MemoryStream stream = new MemoryStream(m_strategyRewardTableFile.bytes) ) {
            StrategyRewardTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadTimeOptionIconTable()
    {
        using (MemoryStream stream = new MemoryStream(m_timeOptionIconTableFile.bytes))
        {
            TimeOptionIconTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Adds 2. Tip words are loaded before tip images, both into LoadingTipTable.
    /// </summary>
    private void LoadLoadingTipWordTable()
    {
        using ( var stream = new MemoryStream( m_loadingTipWordTableFile.bytes ) ){
            LoadingTipTable.Load(stream);
            m_loadedCount++;
        }
        using ( var stream = new MemoryStream( m_loadingTipImageTableFile.bytes ) ){
            LoadingTipTable.LoadImages(stream);
            m_loadedCount++;
        }
    }

    private void LoadUIStringTable()
    {
        using ( var stream = new MemoryStream( m_uiStringTable.bytes ) ) {
            UIStringTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadLinkShopTable()
    {
        using ( var stream = new MemoryStream( m_linkShopTableFile.bytes ) ) {
            LinkShopTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadGuildAttendRewardTable()
    {
        using ( var stream = new MemoryStream(m_guildAttendRewardTableFile.bytes)){
            GuildAttendRewardTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildLevelTable()
    {
        using ( var stream = new MemoryStream( m_guildLevelTableFile.bytes ) ){
            GuildLevelTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadGuildGradeTable()
    {
        using ( var stream = new MemoryStream( m_guildGradeTableFile.bytes ) ) {
            GuildGradeTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadGuildShopUpgradeTable()
    {
        using ( var stream = new MemoryStream( m_guildShopUpgradeTableFile.bytes ) ) {
            GuildShopUpgradeTable.Load( stream );
            m_loadedCount++;
        }
    }

    /// <summary>
    /// In Load this runs before the guild level and grade loaders. LoadCoroutine runs it after the
    /// attend reward loader.
    /// </summary>
    private void LoadGuildFormulaTable()
    {
        using ( var stream = new MemoryStream( m_guildFormulaTableFile.bytes ) ) {
            GuildFormulaTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadPackageCommonTable()
    {
        using ( var stream = new MemoryStream( m_packageCommonTableFile.bytes ) ) {
            PackageCommonTable.Load( stream );
            m_loadedCount++;
        }
    }
    /// <summary>
    /// Both paths load ItemProducedGroupTable before this one.
    /// </summary>
    private void LoadItemProducedTable()
    {
        using ( var stream = new MemoryStream( m_itemProducedTableFile.bytes ) ) {
            ItemProducedTable.Load( stream );
            m_loadedCount++;
        }
    }
	private void LoadHallOfFameTable()
	{
		using ( var stream = new MemoryStream( m_hallOfFameTableFile.bytes ) ) {
            HallOfFameTable.Load( stream );
			m_loadedCount++;
		}
	}

    private void LoadEventTextTable()
    {
        using ( var stream = new MemoryStream( m_eventTextTable.bytes ) ) {
            EventTextTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadAccumulatedExtinctTable()
    {
        using ( var stream = new MemoryStream( m_accumulatedExtinctTableFile.bytes ) ) {
            AccumulatedExtinctTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadExpandExtinctTicketTable()
    {
        using ( var stream = new MemoryStream( m_expandExtinctTicketTableFile.bytes ) ) {
            ExpandExtinctTicketTable.Load( stream );
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads m_SequentialShopProductTableFile into SequentialShopProductTable.
    /// </summary>
    private void LoadSequentialShopProductTable()
    {
        using ( var stream = new MemoryStream(m_SequentialShopProductTableFile.bytes))
        {
            SequentialShopProductTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadItemProducedGroupTable()
    {
        using ( var stream = new MemoryStream( m_ItemProducedGroupTable.bytes ) ) {
            ItemProducedGroupTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadEliteCoopMatchingTable()
    {
        using ( var stream = new MemoryStream( m_eliteCoopMatchingTable.bytes ) ) {
            EliteCoopMatchingTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadEliteStageTable()
    {
        using ( var stream = new MemoryStream( m_eliteStageTableFile.bytes ) ) {
            EliteStageTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadOptionDescriptionTable()
    {
        using (var stream = new MemoryStream(m_optionDescriptionTableFile.bytes)) {
            OptionDescriptionTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadAccessoriesSelectTableFile()
    {
        using ( var stream = new MemoryStream( m_AccessoriesSelectTableFile.bytes ) ) {
            AccessoriesSelectTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadOptionChoiceTable()
    {
        using (var stream = new MemoryStream(m_optionChoiceTableFile.bytes)) {
            OptionChoiceTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildFlagTable()
    {
        using (var stream = new MemoryStream(m_guildFlagTableFile.bytes)) {
            GuildFlagTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildFlagMainMarkTable()
    {
        using (var stream = new MemoryStream(m_guildFlagMainMarkTableFile.bytes)) {
            GuildFlagMainMarkTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildFlagSubMarkTable()
    {
        using (var stream = new MemoryStream(m_guildFlagSubMarkTableFile.bytes)) {
            GuildFlagSubMarkTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Sends the guild ranking reward asset to GuildContributionRewardTable.
    /// </summary>
    private void LoadGuildRankingRewardTable()
    {
        using (var stream = new MemoryStream( m_guildRankingRewardTableFile.bytes ) ) {
            GuildContributionRewardTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadCostumeLevelTable()
    {
        using (var stream = new MemoryStream(m_costumeLevelTableFile.bytes)) {
            CostumeLevelTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads m_shopGuideTable, not a costume asset, and passes it to ShopInformationTable.
    /// </summary>
    private void LoadCostumeInfoTable()
    {
        using (var stream = new MemoryStream(m_shopGuideTable.bytes)) {
            ShopInformationTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildBattleTimeTable()
    {
        using (var stream = new MemoryStream(m_guildBattleTimeTableFile.bytes)){
            GuildBattleTimeTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadExploreDialogTable()
    {
        using ( var stream = new MemoryStream( m_exploreDialogTable.bytes ) ) {
            ExploreDialogTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadExploreConditionTable()
    {
        using ( var stream = new MemoryStream( m_exploreConditionTable.bytes ) ){
            ExploreConditionTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadExploreEventActionTable()
    {
        using (var stream = new MemoryStream( m_exploreEventActionTable.bytes ) ) {
            ExploreEventActionTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadExplorationMonsterTable()
    {
        using (var stream = new MemoryStream(m_explorationMonsterTable.bytes)) {
            ExplorationMonsterTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads m_gachaAllTableFile into GachaTable.
    /// </summary>
    private void LoadGachaAllTable()
    {
        using (var stream = new MemoryStream(m_gachaAllTableFile.bytes))
        {
            GachaTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadItemPoolTable()
    {
        using (var stream = new MemoryStream(m_itemPoolTableFile.bytes))
        {
            ItemPoolTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadPetGradeTable()
    {
        using (var stream = new MemoryStream(m_petGradeTableFile.bytes))
        {
            PetGradeTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Reads m_heirEquipTable into HeirEquipItemTable.
    /// </summary>
    private void LoadHireEquipTable()
    {
        using (var stream = new MemoryStream(m_heirEquipTable.bytes))
        {
            HeirEquipItemTable.Load(stream);
            m_loadedCount++;
        }
    }
    private void LoadUpdateGuideTable()
    {
        using (var stream = new MemoryStream(m_updateGuideTable.bytes))
        {
            UpdateGuideTable.Load(stream);
            m_loadedCount++;
        }
    }
    private void LoadExploreCreatureLvTable()
    {
        using ( var stream = new MemoryStream( m_exploreCreatureLvTable.bytes ) ) {
            ExploreCreatureLvTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadDispatchMapTable()
    {
        using ( var stream = new MemoryStream( m_dispatchMapTable.bytes ) ) {
            DispatchMapTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadDispatchRewardTable()
    {
        using ( var stream = new MemoryStream( m_dispatchRewardTable.bytes ) ) {
            DispatchRewardTable.Load( stream );
            m_loadedCount++;
        }
    }

    private void LoadMileageTable()
    {
        using (var stream = new MemoryStream(m_mileageTableFile.bytes))
        {
            MileageTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadSelectedItemTable()
    {
        using (var stream = new MemoryStream(m_selectedItemTableFile.bytes))
        {
            SelectedItemTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Returns before touching the stream or the counter when the asset is unassigned. The run then
    /// ends at one less than TotalCount, so a ratio-based progress bar stops just short of full.
    /// </summary>
    private void LoadGuildWarFareSkillLevelTable()
    {
        if (m_guildWarFareSkillLevelTable == null) { return; }
        using (var stream = new MemoryStream(m_guildWarFareSkillLevelTable.bytes))
        {
            GuildWarFareSkillLevelTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Has no null guard and never changes m_loadedCount, so it contributes nothing to the 121
    /// total.
    /// </summary>
    private void LoadGuildAgitTable()
    {
        using (var stream = new MemoryStream(m_guildAgitTable.bytes))
        {
            GuildAgitTable.Load(stream);
        }
    }

    /// <summary>
    /// Null-guarded like the warfare loaders. It adds 1 only when the territory asset is assigned.
    /// </summary>
    private void LoadGuildTerritoryTable()
    {
        if (m_guildTerritoryTable == null) { return; }
        using (var stream = new MemoryStream(m_guildTerritoryTable.bytes))
        {
            GuildTerritoryTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadGuildWarFareSkillTable()
    {
        if (m_guildWarFareSkillTable == null) { return; }
        using (var stream = new MemoryStream(m_guildWarFareSkillTable.bytes))
        {
            GuildWarFareSkillTable.Load(stream);
            m_loadedCount++;
        }
    }

    private void LoadAccrueRewardTable()
    {
        if (m_accrueRewardTable == null) { return; }
        using (var stream = new MemoryStream(m_accrueRewardTable.bytes))
        {
            AccrueRewardTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Skipped without counting when m_selectedRuneTable is null.
    /// </summary>
    private void LoadSelectedRuneTable()
    {
        if (m_selectedRuneTable == null) { return; }
        using (var stream = new MemoryStream(m_selectedRuneTable.bytes))
        {
            SelectedRuneTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Skipped without counting when m_elementalTable is null.
    /// </summary>
    private void LoadElementalTable()
    {
        if (m_elementalTable == null) { return; }
        using (var stream = new MemoryStream(m_elementalTable.bytes))
        {
            ElementalTable.Load(stream);
            m_loadedCount++;
        }
    }

    /// <summary>
    /// Each survey stream is guarded and counted on its own, so this adds 0, 1 or 2. The reward
    /// stream can load even when the main survey asset is missing.
    /// </summary>
    private void LoadSurveyTable()
    {
        if (m_surveyTable != null) {
            using (var stream = new MemoryStream(m_surveyTable.bytes)) {
                SurveyTable.Load(stream);
                m_loadedCount++;
            }
        }

        if (m_surveyRewardTable != null) {
            using (var stream = new MemoryStream(m_surveyRewardTable.bytes)) {
                SurveyTable.LoadReward(stream);
                m_loadedCount++;
            }
        } 
    }

    /// <summary>
    /// Adds 0 to 3, one per assigned marble asset, loading board, finish and point data in that
    /// order. With all three missing, a full run ends at 118 instead of 121.
    /// </summary>
    private void LoadMarbleEventTable()
    {
        if(m_marbleBoardTable != null) {
            using (var stream = new MemoryStream(m_marbleBoardTable.bytes)) {
                MarbleEventTable.LoadBoardTable(stream);
                m_loadedCount++;
            }
        }

        if (m_marbleFinishTable != null) {
            using (var stream = new MemoryStream(m_marbleFinishTable.bytes)) {
                MarbleEventTable.LoadFinishTable(stream);
                m_loadedCount++;
            }
        }

        if (m_marblePointTable != null) {
            using (var stream = new MemoryStream(m_marblePointTable.bytes)) {
                MarbleEventTable.LoadPointTable(stream);
                m_loadedCount++;
            }
        }
    }
    /// <summary>
    /// The last loader in both paths. With every optional asset assigned, its increment brings the
    /// count to TotalCount.
    /// </summary>
    private void LoadAdjustEventInfoTable()
    {
        using (var stream = new MemoryStream(m_adjustInfoTable.bytes))
        {
            AdjustEventInfoTable.Load(stream);
            m_loadedCount++;
        }
    }
    /// <summary>
    /// Static, so it needs no instance and cannot reach m_loadedCount. The counter keeps its last
    /// value until the next Load or LoadCoroutine resets it. Each call asks one static table to
    /// drop its data.
    /// </summary>
    public static void Clear()
	{
		ItemLevelTable.Clear();
		ItemGradeTable.Clear();
		ItemGradeLevelTable.Clear();
		ItemPrefixCombineTable.Clear();
        LevelPackageItemTable.Clear();
		ItemDynamicValueTable.Clear();
		ServerLibrary.Packets.LevelTable.Clear();
		OptionBuffTable.Clear();
		// OptionTable is cleared here and again further down. All four option loaders write into
		// this one table.
		OptionTable.Clear();
		ItemTable.Clear();
        StackItemTable.Clear();
		DynamicOptionGroupTable.Clear();
        MapTable.Clear();
        DayOfWeekTable.Clear();
        ServerLibrary.Packets.SkillGrownTable.Clear();
        ServerLibrary.Packets.SkillGrownLockTable.Clear();
        OptionTable.Clear();
        StageBlessTable.Clear();
        OptionTable.Clear();
        DialogTable.Clear();
        ClearStageDialogTable.Clear();
        NameTable.Clear();
        AttendTable.Clear();
        ShopTable.Clear();
        ErrorTable.Clear();
        // Qualified with ServerLibrary.Packets here, while LoadMissionTable calls MissionTable
        // without the prefix.
        ServerLibrary.Packets.MissionTable.Clear();
        TutorialGuideTable.Clear();
        KingdomStoneTable.Clear();
        SkillDataTable.Clear();
        FormulaTable.Clear();
        PackageItemTable.Clear();
        QuestionTable.Clear();
        DisassembleTable.Clear();
        UnusableWorldTable.Clear();
        RewardDescTable.Clear();
        StrategyRewardTable.Clear();
        TimeOptionIconTable.Clear();
        LoadingTipTable.Clear();
        UIStringTable.Clear();
        LinkShopTable.Clear();
        GuildAttendRewardTable.Clear();
        GuildFormulaTable.Clear();
        GuildGradeTable.Clear();
        GuildLevelTable.Clear();
        PackageCommonTable.Clear();
        ItemProducedTable.Clear();
        EventTextTable.Clear();
        AccumulatedExtinctTable.Clear();
        ExpandExtinctTicketTable.Clear();
        SequentialShopProductTable.Clear();
        ItemProducedGroupTable.Clear();
        EliteCoopMatchingTable.Clear();
        EliteStageTable.Clear();
        LocalFormulaTable.Clear();
        MultipleCRMDataTable.Clear();
        AccessoriesSelectTable.Clear();
        OptionDescriptionTable.Clear();
        OptionChoiceTable.Clear();
        GuildFlagTable.Clear();
        GuildFlagMainMarkTable.Clear();
        GuildFlagSubMarkTable.Clear();
        GuildContributionRewardTable.Clear();
        TreasureBox_OpenCostTable.Clear();
        TreasureBox_RewardTable.Clear();
        CostumeLevelTable.Clear();
        ShopInformationTable.Clear();
        GuildBattleTimeTable.Clear();
        ExploreConditionTable.Clear();
        ExploreEventActionTable.Clear();
        ExplorationMonsterTable.Clear();
        ExploreCreatureLvTable.Clear();
        GachaTable.Clear();
        ItemPoolTable.Clear();
        PetGradeTable.Clear();
        SkillMasteryTable.Clear();
        ItemGroupTable.Clear();
        HeirEquipItemTable.Clear();
        UpdateGuideTable.Clear();
        DispatchMapTable.Clear();
        DispatchRewardTable.Clear();
        HallOfFameTable.Clear();
        MileageTable.Clear();
        SelectedItemTable.Clear();
        GuildWarFareSkillLevelTable.Clear();
        GuildAgitTable.Clear();
        GuildTerritoryTable.Clear();
        GuildWarFareSkillTable.Clear();
        AccrueRewardTable.Clear();
        SelectedRuneTable.Clear();
        ElementalTable.Clear();
        TradeTable.Clear();
        StageElementTable.Clear();
        SurveyTable.Clear();
        MarbleEventTable.Clear();
        // LimitItemTable is loaded inside LoadItemTable but cleared here, near the end of the list
        // rather than beside ItemTable.
        LimitItemTable.Clear();
        AdjustEventInfoTable.Clear();
    }
}
