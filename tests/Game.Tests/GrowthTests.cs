/*
 * Tests the server's growth, mission, ranking and rebirth answers, and checks that the client's
 * own managers agree with them. Most facts log a fresh account in with LogIn, send requests over
 * the current connection with Ask, and check the confirm packets. Some then apply those packets to
 * SkillGrownManager, SkillMasteryManager, MissionTable or EventInfoManager. The constructor
 * replaces Engine.Instance and loads the skill tables. Facts that load further static tables clear
 * them in a finally block or at their end. Ask needs LogIn first, because m_game stays null until
 * then. The last two facts drive the camp's UI through StartTests.ToTheCamp, with taps and a key
 * press, instead of packets.
 */
using System;
using System.IO;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// Growth and standing as the client asks the game-server stand-in for it over its own
/// ClientNetwork (a character of class 0 logged in and selected) and applies the confirms
/// with its own managers, on data/'s tables.
/// </summary>
[Collection("Engine")]
public class GrowthTests : IDisposable
{
	/// <summary>
	/// xUnit builds one instance per fact, so each fact gets its own session; Dispose disposes it.
	/// </summary>
	readonly StandInSession m_session = new StandInSession();
	/// <summary>
	/// The connection Ask sends on; each LogIn replaces it with the newest account's.
	/// </summary>
	ClientNetwork m_game;
	/// <summary>
	/// Gem balance from the latest authorize confirm; expected balances are worked out from it.
	/// </summary>
	Gem m_gem;
	/// <summary>
	/// Gold balance from the latest authorize confirm, used the same way as m_gem.
	/// </summary>
	Gold m_gold;
	/// <summary>
	/// Counts logins within one fact, so each LogIn gets its own account name.
	/// </summary>
	int m_logins;

	/// <summary>
	/// Runs before each fact. It gives the fact a new Engine and fresh skill tables loaded from
	/// data/.
	/// </summary>
	public GrowthTests()
	{
		Engine.Instance = new Engine(null);
		// The tables are static and outlive the previous fact, so they are emptied before loading.
		SkillGrownTable.Clear();
		SkillGrownLockTable.Clear();
		LoadTable("SkillGrownTable", SkillGrownTable.Load);
		LoadTable("SkillGrownLockTable", SkillGrownLockTable.Load);
	}

	/// <summary>
	/// Runs after each fact, even when an assertion failed.
	/// </summary>
	public void Dispose()
	{
		m_session.Dispose();
		// The table set loads them again when the program starts.
		SkillGrownTable.Clear();
		SkillGrownLockTable.Clear();
	}

	/// <summary>
	/// Shared with other tests through internal access; it hands the table's CSV stream to the
	/// given loader.
	/// </summary>
	internal static void LoadTable(string name, Action<Stream> load)
	{
		// Opens data/AssetBundles/asset/table.ab/<name>.csv; the using block closes the stream
		// once load returns or throws.
		using (Stream stream = File.OpenRead(Path.Combine(DataTables.DataFolder, "AssetBundles", "asset", "table.ab", name + ".csv")))
		{
			load(stream);
		}
	}

	/// <summary>
	/// Sends the request on the current connection and returns its confirm as T.
	/// </summary>
	T Ask<T>(IPacket request) where T : class, IPacket
	{
		return m_session.Request<T>(m_game, request);
	}

	/// <summary>
	/// Logs a new account in, creates its class 0 character and selects it; the authorize
	/// confirm's creature is the character as the client builds it.
	/// </summary>
	CreatureInfo LogIn(out SelectCreatureConfirmPacket selected)
	{
		// The pre-increment makes the first login "Knights1", the next "Knights2", and so on, so a
		// second LogIn in the same fact creates a second account.
		m_game = m_session.Enter("Knights" + ++m_logins, 0);
		m_gem = m_session.Authorized.Gem;
		m_gold = m_session.Authorized.Gold;
		selected = m_session.Selected;
		// Copies the server's lock list into the client's lock manager, so CheckLocked later
		// answers from the same data.
		Engine.Instance.SkillGrownLockManager.Init(selected.SkillGrownLockIDs);
		return m_session.Created;
	}

	[Fact]
	public void SkillPointsBoughtWithGemsLearnASkillItsNextRankAfterItALockOpensForGemsAndAResetGivesThemBack()
	{
		SelectCreatureConfirmPacket selected;
		CreatureInfo creature = LogIn(out selected);
		// The client's view of the character's skills, used to compare its queries with what the
		// server allows.
		SkillGrownManager skills = new SkillGrownManager(null, null, creature);
		IGrown strike = skills.GetGrown(new SkillGrownID(1001));
		IGrown strikeRank2 = skills.GetGrown(new SkillGrownID(1002));
		// The select confirm's SP is what the client sees at start, and it is too little to learn
		// Strike.
		Assert.Equal(GrownQueryFlag.NotEnoughSp, strike.MasterQuery(creature.Level, selected.SP));

		// With no SP the server refuses too; bought SP past the limit is refused.
		Assert.NotEqual(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strike.Info.ID }).Result);
		// The purchase cap comes from the formula table; one SP over it must be refused.
		int max = DataTables.Formula("Max_Purchase_SkillPoint");
		Assert.False(Ask<SkillPointPurchaseConfirmPacket>(new SkillPointPurchaseRequestPacket { SkillPoint = max + 1 }).IsSuccess);
		SkillPointPurchaseConfirmPacket bought = Ask<SkillPointPurchaseConfirmPacket>(new SkillPointPurchaseRequestPacket { SkillPoint = 2 });
		Assert.True(bought.IsSuccess);
		// No SP before, so the 2 bought are all that remain.
		Assert.Equal(2, bought.RemainSP);
		// Gems fall by 2 times SkillPoint_Purchase_Gem, counted from the authorize balance.
		Assert.Equal(m_gem.RawValue - 2 * DataTables.Formula("SkillPoint_Purchase_Gem"), bought.Gem.RawValue);

		// The second rank waits for the first.
		Assert.NotEqual(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strikeRank2.Info.ID }).Result);
		SkillGrownConfirmPacket learned = Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strike.Info.ID });
		Assert.Equal(SkillGrownResult.Success, learned.Result);
		// Marks the learned rank on the client side. Without this, rank 2's query below would
		// still see rank 1 as missing.
		skills.GetGrown(learned.SkillGrownTableID).SetMastered(true);
		// A zero flag means nothing stands in the way, with the SP left after rank 1.
		Assert.Equal((GrownQueryFlag)0, strikeRank2.MasterQuery(creature.Level, learned.RemainSP));
		Assert.Equal(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strikeRank2.Info.ID }).Result);

		// Counter's level-10 lock opens for gems before the level, once.
		SkillGrownLockID counterLock = skills.GetGrown(new SkillGrownID(1005)).Info.LockID;
		// At the new character's level, Counter's lock is still closed.
		Assert.True(Engine.Instance.SkillGrownLockManager.CheckLocked(counterLock, creature.Level.RawValue));
		SkillLockRemoveConfirmPacket unlocked = Ask<SkillLockRemoveConfirmPacket>(new SkillLockRemoveRequestPacket { UnlockID = counterLock });
		Assert.True(unlocked.IsSuccess);
		// Applies the confirm to the client, as the server has already opened the lock.
		Engine.Instance.SkillGrownLockManager.Unlock(unlocked.UnlockID);
		Assert.False(Engine.Instance.SkillGrownLockManager.CheckLocked(counterLock, creature.Level.RawValue));
		// A lock already opened cannot be bought again.
		Assert.False(Ask<SkillLockRemoveConfirmPacket>(new SkillLockRemoveRequestPacket { UnlockID = counterLock }).IsSuccess);

		// Resets tab 1 only; both ranks were on it, so both SP come back.
		SkillInitConfirmPacket reset = Ask<SkillInitConfirmPacket>(new SkillInitRequestPacket { SkillInitType = SkillInitType.Tab, TabIndices = new byte[] { 1 } });
		Assert.True(reset.IsSuccess);
		Assert.Equal(2, reset.RemainSP);
		// Applies the reset to the client's manager; afterwards no SP counts as used.
		skills.ResetMasteredTabGroup(reset.TabIndices);
		Assert.Equal(0, skills.TotalUseSPCount);
	}

	/// <summary>
	/// Builds a Mastery_A entry with one chosen mastery; -1 fills the other three slots, as
	/// GetMasteryIDs returns them.
	/// </summary>
	static ServerSkillMasteryInfo Mastery(byte tab, int id)
	{
		return new ServerSkillMasteryInfo { SkillMasteryType = SkillMasteryType.Mastery_A, TabIndex = tab, SkillMasteryIDs = new[] { id, -1, -1, -1 } };
	}

	[Fact]
	public void AMasteryIsSetOnceItsTabHasTheSPSpentAndAResetOrANewSetCostsGems()
	{
		SelectCreatureConfirmPacket selected;
		LogIn(out selected);
		// A client-side mastery manager, seeded from the select confirm, that applies each confirm
		// below.
		SkillMasteryManager mastery = new SkillMasteryManager(null, null);
		mastery.Set(selected.SkillMasteryInfos, selected.CurrentSkillMastery);
		// Buying 2 SP and learning Strike's two ranks spends the 2 SP on tab 1, which the mastery
		// requests below need.
		Ask<SkillPointPurchaseConfirmPacket>(new SkillPointPurchaseRequestPacket { SkillPoint = 2 });
		Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = new SkillGrownID(1001) });
		Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = new SkillGrownID(1002) });

		// Tab 1 has its 2 SP spent; tab 2 has none.
		Assert.False(Ask<SkillMasteryRegistConfirmPacket>(new SkillMasteryRegistRequestPacket(Mastery(2, 103))).IsSuccess);
		SkillMasteryRegistConfirmPacket set = Ask<SkillMasteryRegistConfirmPacket>(new SkillMasteryRegistRequestPacket(Mastery(1, 101)));
		Assert.True(set.IsSuccess);
		// Applies the server's stored entry, so the client shows mastery 101 in the first slot of
		// tab 1.
		mastery.Set(set.SkillMasteryInfo);
		Assert.Equal(new[] { 101, -1, -1, -1 }, mastery.GetMasteryIDs(1));
		Assert.True(mastery.HasTabInitData(1));

		// The gems left after the SP purchase; the mastery reset is charged from this balance.
		long gems = m_gem.RawValue - 2 * DataTables.Formula("SkillPoint_Purchase_Gem");
		SkillMasteryInitConfirmPacket reset = Ask<SkillMasteryInitConfirmPacket>(new SkillMasteryInitRequestPacket { SkillInitType = SkillInitType.Tab, TabIndex = 1 });
		Assert.True(reset.IsSuccess);
		// Keeps the current set number and takes the reset infos, so tab 1 has nothing left to
		// reset.
		mastery.Set(reset.SkillMasteryInfos, mastery.CurrentSetNum);
		Assert.False(mastery.HasTabInitData(1));
		// The reset's gem change reaches the client's inventory only through its updater.
		ClientDataUpdater.ClientDataUpdate(reset._ClientUpdater);
		Assert.Equal(gems - DataTables.Formula("Mastery_Group_Init_Gem"), Engine.Instance.InventoryManager.CurrentGem.RawValue);

		// Set B costs more gems than are left, and a set not opened cannot be taken.
		Assert.False(Ask<SkillMasteryOpenConfirmPacket>(new SkillMasteryOpenRequestPacket { SkillMasteryType = SkillMasteryType.Mastery_B }).IsSuccess);
		// Changing to a set that was never opened is refused as well.
		Assert.False(Ask<SkillMasteryTypeChangeConfirmPacket>(new SkillMasteryTypeChangeRequestPacket { SkillMasteryType = SkillMasteryType.Mastery_B }).IsSuccess);
	}

	/// <summary>
	/// Builds the key of diary mission id.
	/// </summary>
	static MissionInfoKey Diary(int id)
	{
		return new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_DIARY, ID = new MissionTableID(id) };
	}

	/// <summary>
	/// Reads a diary mission's state from the client table. A missing id makes Array.Find return
	/// null, and reading QuestState then throws.
	/// </summary>
	static QuestStateType State(int id)
	{
		return (QuestStateType)Array.Find(MissionTable.GetMissionDiaryInfos(), m => m.ID == id).QuestState;
	}

	[Fact]
	public void ADoneDiaryMissionsRewardOpensTheNextEarnsATitleToWearAndItsRoyalExpRaisesTheRank()
	{
		// These mission tables are static and are loaded only for this fact; the finally block
		// clears them again.
		MissionTable.Clear();
		LoadTable("DiaryMissionTable", MissionTable.LoadDiary);
		LoadTable("TimeLimitMissionTable", MissionTable.LoadTimeLimit);
		LoadTable("RoyalRankTable", MissionTable.LoadRoyalRank);
		SelectCreatureConfirmPacket selected;
		CreatureInfo creature = LogIn(out selected);
		// The mission table reads the player and the titles earned, so both are set before the
		// refresh.
		Engine.Instance.SetPlayerInfo(creature);
		Engine.Instance.EarnedTitles = selected.EarnedTitles;
		MissionTable.MissionSyncDataRefresh();
		// Starts empty so the finally block has something to delete even if the first request
		// throws.
		MissionSyncData[] missions = new MissionSyncData[0];
		try
		{
			missions = Ask<MissionStatusUpdateConfirmPacket>(new MissionStatusUpdateRequestPacket()).UpdatedMissions;
			// Merges the server's states into the client table before State reads them.
			MissionTable.AppendOrRefreshSyncData(missions);
			Assert.Equal(QuestStateType.QUEST_COMPLETE, State(1));
			Assert.Equal(QuestStateType.IN_PROGRESS, State(3));

			// Not done yet: refused, and nothing is given.
			MissionRewardConfirmPacket early = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(Diary(3)));
			Assert.False(early.IsSuccess);
			Assert.Empty(early.NewlyEarnedTitles);

			MissionRewardConfirmPacket first = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(Diary(1)));
			Assert.True(first.IsSuccess);
			// The confirm's gold is the authorize balance plus this reward's gold.
			Assert.Equal(m_gold.RawValue + first.RewardGold.RawValue, first.Gold.RawValue);
			MissionTable.AppendOrRefreshSyncData(first.UpdatedMissions);
			// A mission whose reward has been taken is no longer acceptable, and its successor,
			// mission 3, is now complete.
			Assert.Equal(QuestStateType.NOT_ACEEPTABLE, State(1));
			Assert.Equal(QuestStateType.QUEST_COMPLETE, State(3));
			// Taking the same reward twice is refused.
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(Diary(1))).IsSuccess);

			// The title mission earns title 1, which can be worn; one not earned cannot.
			Assert.Equal(new[] { 1 }, Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(Diary(3))).NewlyEarnedTitles);
			Assert.Equal(1, Ask<TitleEquipConfirmPacket>(new TitleEquipRequestPacket { TitleTableID = 1 }).CurrentTitleTableID);
			// Title 2 was never earned, so wearing it fails and title 1 stays on.
			Assert.Equal(1, Ask<TitleEquipConfirmPacket>(new TitleEquipRequestPacket { TitleTableID = 2 }).CurrentTitleTableID);

			// The first reward's royal exp is short of the rank's NextRankExp; the second's reaches it.
			RoyalRankInfo commoner = MissionTable.GetRoyalRankInfo(creature.RoyalRank);
			// The first reward gave some royal exp, but less than the rank needs.
			Assert.InRange(first.RoyalRankExp, 1, commoner.NextLevelExp - 1);
			// So a rank-up is refused at this point.
			Assert.NotEqual(RoyalRankUpConfirmPacket.ResultType.SUCCESS, Ask<RoyalRankUpConfirmPacket>(new RoyalRankUpRequestPacket()).Result);
			long exp = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(Diary(2))).RoyalRankExp;
			RoyalRankUpConfirmPacket up = Ask<RoyalRankUpConfirmPacket>(new RoyalRankUpRequestPacket());
			Assert.Equal(RoyalRankUpConfirmPacket.ResultType.SUCCESS, up.Result);
			Assert.Equal(creature.RoyalRank + 1, up.RoyalRank);
			// The test takes the second confirm's RoyalRankExp as the running total; the rank-up
			// keeps what lies past NextLevelExp, so a total of 150 against 100 would leave 50.
			Assert.Equal(exp - commoner.NextLevelExp, up.RoyalRankExp);
		}
		finally
		{
			// The time-limit missions outlive a refresh; none is left for the next test.
			MissionTable.DeleteSyncData(Array.ConvertAll(missions, m => m.RootKey));
			// Clears the tables only after their sync data is deleted.
			MissionTable.Clear();
		}
	}

	[Fact]
	public void TheGrowthPackagesLevelOneRewardIsTakenOnceAndTheChainMovesToLevelTenWhichWaitsForTheLevel()
	{
		MissionTable.Clear();
		// Only the growth package table is loaded, so the client sees only those missions.
		LoadTable("GrowthPackageMissionTable", MissionTable.LoadGrowthPackageTable);
		MissionSyncData[] missions = new MissionSyncData[0];
		try
		{
			SelectCreatureConfirmPacket selected;
			Engine.Instance.SetPlayerInfo(LogIn(out selected));
			MissionTable.MissionSyncDataRefresh();
			// Only the growth package's (the other missions' tables are not loaded here).
			Predicate<MissionSyncData> growth = m => m.RootKey.MissionType == MissionType.MISSION_TYPE_GROWTH_PACKAGE;
			missions = Array.FindAll(Ask<MissionStatusUpdateConfirmPacket>(new MissionStatusUpdateRequestPacket()).UpdatedMissions, growth);
			MissionTable.AppendOrRefreshSyncData(missions);
			// The level-1 reward is waiting before anything is taken.
			Assert.True(Engine.Instance.ShopDataManager.HasGrowthPackageSomethingToReceive(GrowthPackageType.Base));
			// Builds keys from the table's rows in order: rows[0] is the level-1 step and rows[1]
			// the level-10 step.
			MissionInfoKey[] rows = Array.ConvertAll(MissionTable.GetMissionGrowthPackage(GrowthPackageType.Base),
				row => new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_GROWTH_PACKAGE, ID = new MissionTableID(row.ID) });

			// Level 10's row is refused at level 1; level 1's gives PackageCommonTable's gold and gems, once.
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(rows[1])).IsSuccess);
			MissionRewardConfirmPacket first = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(rows[0]));
			Assert.True(first.IsSuccess);
			// Gold and gems each rise from the authorize balances by the package's fixed amounts.
			Assert.Equal(m_gold.RawValue + 5000, first.Gold.RawValue);
			Assert.Equal(m_gem.RawValue + 20, first.Gem.RawValue);
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(rows[0])).IsSuccess);
			// Applies only the growth package's updates, for the same reason as the filter above.
			MissionTable.AppendOrRefreshSyncData(Array.FindAll(first.UpdatedMissions, growth));
			MissionSyncData chain;
			// The package's first row holds the chain's sync data, whose current step has moved on
			// to level 10's row.
			Assert.True(MissionTable.GetMissionGrowthPackage(GrowthPackageType.Base)[0].GetSyncData(out chain));
			Assert.Equal(rows[1].ID, chain.CurrentID);
			// At level 1 the level-10 step is not yet payable, so nothing is left to receive.
			Assert.False(Engine.Instance.ShopDataManager.HasGrowthPackageSomethingToReceive(GrowthPackageType.Base));
		}
		finally
		{
			MissionTable.DeleteSyncData(Array.ConvertAll(missions, m => m.RootKey));
			MissionTable.Clear();
		}
	}

	[Fact]
	public void AThreeStarClearOfStageOneOneOpensTheWorldMapsThreeStarRewardButNotTheSixStarOneAndTheHiddenMissionOfItsChapter()
	{
		MissionTable.Clear();
		// Both story-mode tables are read fully into memory and passed to their loaders as
		// streams.
		MissionTable.LoadStroyModeCondition(new MemoryStream(File.ReadAllBytes(Path.Combine(DataTables.DataFolder, "AssetBundles", "asset", "table.ab", "StoryModeConditionTable.csv"))));
		MissionTable.LoadStoryMode(new MemoryStream(File.ReadAllBytes(Path.Combine(DataTables.DataFolder, "AssetBundles", "asset", "table.ab", "StoryModeMissionTable.csv"))));
		LoadTable("HiddenMissionTable", MissionTable.LoadHiddenMission);
		MissionSyncData[] missions = new MissionSyncData[0];
		try
		{
			SelectCreatureConfirmPacket selected;
			Engine.Instance.SetPlayerInfo(LogIn(out selected));
			MissionTable.MissionSyncDataRefresh();
			// The chapter's hidden mission, refused below until a map of the chapter is cleared.
			MissionInfoKey hidden = new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_HIDDEN, ID = new MissionTableID(9201) };
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(hidden)).IsSuccess);
			// Starting and then winning a battle on map 1010, with no exp or gold, is the clear
			// the story and hidden missions count.
			Ask<BattleStartConfirmPacket>(new BattleStartRequestPacket(new MapID(1010), new bool[4]));
			Ask<BattleEndConfirmPacket>(new BattleEndRequestPacket(true, new Exp(0), new Gold(0), new BattleEndRequestPacket.CatchMonster[0], false, 30, new BattleResult()));
			// Keeps only story-mode and hidden updates, since only their tables are loaded here.
			missions = Array.FindAll(Ask<MissionStatusUpdateConfirmPacket>(new MissionStatusUpdateRequestPacket()).UpdatedMissions, m => m.RootKey.MissionType == MissionType.MISSION_TYPE_STORY_MODE || m.RootKey.MissionType == MissionType.MISSION_TYPE_HIDDEN);
			MissionTable.AppendOrRefreshSyncData(missions);
			// HiddenMissionState's offer on the way back to the camp: a chapter 1 map cleared.
			Assert.Equal(hidden, MissionTable.GetHiddenMissionSyncData().GenerateMissionInfoKey());
			Assert.Equal(m_gem.RawValue + 20, Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(hidden)).Gem.RawValue);
			// Carries the hidden reward into the balance, so the step reward below is counted from
			// it.
			m_gem = new Gem(m_gem.RawValue + 20);

			// WorldMapDialog's steps of category 3001: three stars reached, six not.
			MissionStoryModeInfo[] steps = MissionTable.GetSyncedMissionStoryModes(MissionTable.GetStoryModeConditionInfo(3001).Key);
			// The first step's state is 1 and the second's is 0: the one reached and the one not.
			Assert.Equal(new[] { 1, 0 }, Array.ConvertAll(steps, step => step.QuestState));
			// The step not reached pays nothing.
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(steps[1].GenerateMissionInfoKey())).IsSuccess);
			MissionRewardConfirmPacket reward = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(steps[0].GenerateMissionInfoKey()));
			// The reached step pays its Reward in gems on top of the updated balance.
			Assert.Equal(m_gem.RawValue + steps[0].Reward, reward.Gem.RawValue);
		}
		finally
		{
			MissionTable.DeleteSyncData(Array.ConvertAll(missions, m => m.RootKey));
			MissionTable.Clear();
		}
	}

	[Fact]
	public void AQuestBookChaptersRewardWaitsForTheRewardOfItsQuest()
	{
		MissionTable.Clear();
		MissionTable.LoadStroyModeCondition(new MemoryStream(File.ReadAllBytes(Path.Combine(DataTables.DataFolder, "AssetBundles", "asset", "table.ab", "StoryModeConditionTable.csv"))));
		LoadTable("QuestBookMissionTable", MissionTable.LoadQuestBook);
		try
		{
			// Chapter 1's quest (done at level 1) and its chapter reward, as QuestDialog sorts them.
			MissionQuestBookInfo[] book = MissionTable.GetMissionQuestBookInfos(3001);
			// The chapter reward is the entry whose condition is a mission clear; quest is the
			// first other entry.
			MissionQuestBookInfo chapter = Array.Find(book, q => q.ConditionInfo.Key == MissionStoryModeConditionInfo.KEY_MISSION_CLEAR);
			MissionQuestBookInfo quest = Array.Find(book, q => q != chapter);
			SelectCreatureConfirmPacket selected;
			LogIn(out selected);
			MissionInfoKey chapterKey = new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_QUEST_BOOK, ID = new MissionTableID(chapter.ID) };
			// The chapter reward is refused while its quest's reward has not been taken.
			Assert.False(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(chapterKey)).IsSuccess);
			Assert.True(Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_QUEST_BOOK, ID = new MissionTableID(quest.ID) })).IsSuccess);
			MissionRewardConfirmPacket done = Ask<MissionRewardConfirmPacket>(new MissionRewardRequestPacket(chapterKey));
			Assert.True(done.IsSuccess);
			// After that it pays its RewardValue in gems.
			Assert.Equal(m_gem.RawValue + chapter.RewardValue, done.Gem.RawValue);
		}
		finally
		{
			MissionTable.Clear();
		}
	}

	[Fact]
	public void TheHallOfFameRanksTheAccountsCharactersAndTakesOneCheerForAnotherAccountsCharacter()
	{
		SelectCreatureConfirmPacket selected;
		// The first account; its character is the one looked up and cheered below.
		CreatureInfo other = LogIn(out selected);
		// The other's item worn is in its details (its character info's equipment).
		InventoryItem worn = selected.InventoryItems[0];
		// Equips the first item the select confirm lists, so the details below should show exactly
		// that item.
		Assert.True(Ask<ItemEquipConfirmPacket>(new ItemEquipRequestPacket(worn.ID) { EquipIndex = EquipIndex.Weapon }).Success);
		// A second account on the same session; requests from here on are its own.
		CreatureInfo mine = LogIn(out selected);
		LastWeekRankConfirmPacket fame = Ask<LastWeekRankConfirmPacket>(new LastWeekRankRequestPacket { RankType = RankType.HALL_OF_FAME });
		// Both accounts' characters are ranked, first and second.
		Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(fame.RankerInfoList, r => r.Ranking));
		Assert.Equal(mine.CreatureName, fame.MyRankInfo.CreatureName);
		Assert.True(fame.EnableCheer);
		// No play mode keeps scores: its ranking is empty, which the client tells as no ranking.
		Assert.Empty(Ask<LastWeekRankConfirmPacket>(new LastWeekRankRequestPacket { RankType = RankType.LEAGUE_BATTLE }).RankerInfoList);

		// Looks up the first account's character of its own class.
		UserCreatureInfoConfirmPacket details = Ask<UserCreatureInfoConfirmPacket>(new UserCreatureInfoRequestPacket(other.UserID) { ClassID = new ClassID(other.ClassID) });
		Assert.Equal(other.CreatureName, details.CreatureInfo.CreatureName);
		Assert.Equal(worn.ID, Assert.Single(details.CreatureInfo.EquipItems).ID);
		// That account has no class-1 character, so the lookup fails.
		Assert.False(Ask<UserCreatureInfoConfirmPacket>(new UserCreatureInfoRequestPacket(other.UserID) { ClassID = new ClassID(1) }).Success);

		// A player cannot cheer their own character.
		Assert.False(Ask<HallOfFameCheerConfirmPacket>(new HallOfFameCheerRequestPacket { UserID = mine.UserID, ClassID = new ClassID(0) }).IsSuccess);
		HallOfFameCheerConfirmPacket cheer = Ask<HallOfFameCheerConfirmPacket>(new HallOfFameCheerRequestPacket { UserID = other.UserID, ClassID = new ClassID(0) });
		Assert.True(cheer.IsSuccess);
		// One cheer is taken, and a second is refused.
		Assert.Equal(1, cheer.CheerCount);
		Assert.False(Ask<HallOfFameCheerConfirmPacket>(new HallOfFameCheerRequestPacket { UserID = other.UserID, ClassID = new ClassID(0) }).IsSuccess);
		// After cheering, the ranking no longer offers a cheer.
		Assert.False(Ask<LastWeekRankConfirmPacket>(new LastWeekRankRequestPacket { RankType = RankType.HALL_OF_FAME }).EnableCheer);
	}

	[Fact]
	public void TheLevelChangePotionTakesANewCharacterToTheClassCapWhereItIsRebornAsAGuardianOnce()
	{
		SelectCreatureConfirmPacket selected;
		LogIn(out selected);
		// The stack item used as the level-change potion.
		StackItemTableID potion = new StackItemTableID(30003);
		int max = DataTables.Formula("Max_Class_Level");
		// A new character below the cap cannot be reborn yet.
		Assert.NotEqual(GuardianRebornConfirmPacket.ResultType.SUCCESS, Ask<GuardianRebornConfirmPacket>(new GuardianRebornRequestPacket()).Result);

		UserLevelChangePotionConfirmPacket used = Ask<UserLevelChangePotionConfirmPacket>(new UserLevelChangePotionRequestPacket { StackItemTableID = potion });
		Assert.True(used.IsSuccess);
		// The potion jumps straight to the class cap.
		Assert.Equal(max, used.Level.RawValue);
		// From level 1 that is max - 1 levels gained, and the confirm's SP equals that count.
		Assert.Equal(max - 1, used.SkillPoint);
		// The one potion held is used up.
		Assert.Equal(0, used.StackInventoryItem.Count);
		// The cap's row asks no exp for a next level (0): the result's exp bar stands at the level itself.
		LevelTable.Clear();
		// The level table is loaded only to convert the result's exp, and is cleared again right
		// after.
		LoadTable("LevelTable", LevelTable.Load);
		Assert.Equal((float)max, LevelTable.ExpToRealNumber(new ClassID(0), used.Level, used.Exp));
		LevelTable.Clear();
		// None left (and at the cap): refused.
		Assert.False(Ask<UserLevelChangePotionConfirmPacket>(new UserLevelChangePotionRequestPacket { StackItemTableID = potion }).IsSuccess);

		// Now at the cap, the rebirth succeeds and moves the level one step past it.
		GuardianRebornConfirmPacket reborn = Ask<GuardianRebornConfirmPacket>(new GuardianRebornRequestPacket());
		Assert.Equal(GuardianRebornConfirmPacket.ResultType.SUCCESS, reborn.Result);
		Assert.Equal(new[] { new Level(max + 1) }, reborn._ClientUpdater._Levels);
		// A second rebirth is refused.
		Assert.NotEqual(GuardianRebornConfirmPacket.ResultType.SUCCESS, Ask<GuardianRebornConfirmPacket>(new GuardianRebornRequestPacket()).Result);
	}

	[Fact]
	public void AnActivatedHalidomIsARankerEventThatALaterLoginKnowsAndTouchesToSeeWhoActivatedItAndTheMessage()
	{
		// Loaded for this fact and cleared at its end.
		HallOfFameTable.Clear();
		LoadTable("HallOfFameTable", HallOfFameTable.Load);
		SelectCreatureConfirmPacket selected;
		CreatureInfo ranker = LogIn(out selected);
		// Kept because the next LogIn replaces m_game, and the event notice arrives on this first
		// connection.
		ClientNetwork first = m_game;
		// Activates the halidom with buff 2 and a message; the reply itself is not checked.
		Ask<HallOfFameActivateHalidomConfirmPacket>(new HallOfFameActivateHalidomRequestPacket { SelectedBuff = 2, Message = "Good luck" });
		Assert.Equal(ServerEventType.Ranker, m_session.Notice<EventNotifyPacket>(first).EventInfo.ServerEventType);

		// Another account's login carries the event; CampFireLogicScript then touches instead of asking to activate.
		LogIn(out selected);
		// The second authorize confirm carries the event; the client's event list is replaced with
		// it.
		Engine.Instance.EventInfoManager.ReplaceAll(m_session.Authorized.EventInfos);
		HallOfFameInfo blessing = Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
		// Rank 1 is the activator's rank, and Select_ID matches the SelectedBuff 2 sent.
		Assert.Equal(new[] { 1, 2 }, new[] { blessing.Rank, blessing.Select_ID });
		// Touching reports who activated the halidom and their message to the later login.
		HallOfFameTouchHalidomConfirmPacket touch = Ask<HallOfFameTouchHalidomConfirmPacket>(new HallOfFameTouchHalidomRequestPacket());
		Assert.Equal(1, touch.Rank);
		Assert.Equal(ranker.CreatureName, touch.Name);
		Assert.Equal("Good luck", touch.Message);
		HallOfFameTable.Clear();
	}

	/// <summary>
	/// The skill dialog as tapped in the camp: SP bought for gems (SkillPointPurchase; a count past what the gems pay for
	/// is set back to what they pay for by the max button) learn Strike's two ranks, tab 1's SP; the mastery view shows
	/// tab 1's slot with its two choices, and tab 2's with its one choice only.
	/// </summary>
	[Fact]
	public void SkillPointsBoughtInTheSkillDialogLearnStrikeAndEachTabsMasteryShowsItsOwnChoicesAsTappedInTheCamp()
	{
		// The start's table set loads them itself.
		SkillGrownTable.Clear();
		// The constructor loaded both tables, so they are emptied before ToTheCamp starts the
		// program.
		SkillGrownLockTable.Clear();
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@Skill"));
			StartTests.RunUntil(() => Commands.Tap("m_buySPButton"), "the skill dialog");
			// The first tap that lands shows the purchase is open; the four below raise the count.
			StartTests.RunUntil(() => Commands.Tap("countPlusButton"), "the SP purchase");
			// 6 SP would take 120 gems of the 100.
			for (int i = 0; i < 4; ++i)
				Assert.True(Commands.Tap("countPlusButton"));
			Assert.DoesNotContain("<countMaxButton> (disabled)", Commands.Look());
			// The max button takes the count back to 5, the most that 100 gems buy at 20 each.
			Assert.True(Commands.Tap("countMaxButton"));
			Assert.True(Commands.Tap("confirmButton"));
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the purchase's notice");
			// 100 - 5 * 20 leaves no gems.
			Assert.Equal(100 - 5 * 20, engine.InventoryManager.CurrentGem.m_value);
			for (int rank = 1; rank <= 2; ++rank)
			{
				StartTests.RunUntil(() => Commands.Tap("SkillRenderer0000"), "Strike");
				Assert.True(Commands.Tap("m_accquireButton"));
				StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the learn notice");
				// Waits until the log holds one learn request per rank so far; the log is locked
				// for every read, as elsewhere.
				StartTests.RunUntil(() => { lock (log) return log.FindAll(line => line.Contains("SkillGrownRequest -> SkillGrownConfirm")).Count == rank; }, "the rank learned");
			}

			Assert.True(Commands.Tap("m_masteryModeButton"));
			// Tab 1's second choice appearing shows that the mastery view has loaded tab 1.
			StartTests.RunUntil(() => Commands.Look().Contains("<m_SkillMasteryEffects1> Swift Edge"), "tab 1's mastery choices");
			// Switches to the mastery view's other tab.
			Assert.True(Commands.Tap("tabbuttonPrefab(Clone)@0"));
			StartTests.RunUntil(() => Commands.Look().Contains("<m_SkillMasteryEffects0> Iron Wall"), "tab 2's mastery choice");
			// Tab 1's second choice does not stay behind on tab 2's slot.
			Assert.DoesNotContain("Swift Edge", Commands.Look());
			// Fails with every error the game logged during the run.
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}

	/// <summary>
	/// The back key on the skill dialog in mastery mode, with a mastery picked and not learned, asks MasteryDecisionCheck
	/// first, as its exit button does, and the dialog stays until it is answered.
	/// </summary>
	[Fact]
	public void TheBackKeyOnAMasteryPickedAndNotLearnedAsksBeforeTheSkillDialogCloses()
	{
		// The start's table set loads them itself.
		SkillGrownTable.Clear();
		// Cleared for the same reason as in the fact above.
		SkillGrownLockTable.Clear();
		StartTests.ToTheCamp((errors, log) =>
		{
			Assert.True(Commands.Tap("m_button@Skill"));
			// The dialog opens on the tab it showed last; Strike is on the first, the first made.
			StartTests.RunUntil(() => UICamera.Tap(UnityEngine.Host.AllObjects().Find(go => go.name == "tabbuttonPrefab(Clone)" && go.GetComponentInParent<SkillDialog>() != null)), "the skill dialog");
			Assert.True(Commands.Tap("m_buySPButton"));
			StartTests.RunUntil(() => Commands.Tap("countPlusButton"), "the SP purchase");
			// Buys the count the purchase opens with, which is enough for Strike's two ranks here.
			Assert.True(Commands.Tap("confirmButton"));
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the purchase's notice");
			for (int rank = 1; rank <= 2; ++rank)
			{
				StartTests.RunUntil(() => Commands.Tap("SkillRenderer0000"), "Strike");
				Assert.True(Commands.Tap("m_accquireButton"));
				StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the learn notice");
				// The renderer shows the ranks learned out of 2.
				StartTests.RunUntil(() => Commands.Look().Contains("<SkillRenderer0000> " + rank + " / 2"), "the rank learned");
			}

			Assert.True(Commands.Tap("m_masteryModeButton"));
			StartTests.RunUntil(() => Commands.Look().Contains("<m_SkillMasteryEffects0> Sharp Edge"), "tab 1's mastery choices");
			// Picks a mastery without learning it, which is the state the back key must guard.
			Assert.True(Commands.Tap("m_SkillMasteryEffects0"));
			// Escape is the back key.
			UnityEngine.Host.PressKey(UnityEngine.KeyCode.Escape);
			StartTests.RunUntil(() => Commands.Look().Contains("MasteryDecisionCheck"), "the notice of the mastery not learned");
			// The learn button is still shown, so the dialog has not closed.
			Assert.Contains("<m_learnMasteryButton>", Commands.Look());
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}
