/*
 * Exercises MissionTable, whose loaded tables and synced mission data are static and outlive a
 * single test. Time-limit, exploration and diary tables are loaded from CSV text in memory
 * streams; sync data is appended, refreshed and deleted by root key, and cleared missions are
 * counted per tab. The constructor resets the table and the synced data before each test, and each
 * test clears what it loaded or added before it ends. Update notifications are counted through
 * OnMissionsUpdated.
 */
using System.IO;
using System.Linq;
using System.Text;
using ServerLibrary.Packets;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

[Collection("Engine")]
public class MissionTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one.
	/// </summary>
	public MissionTests()
	{
		// The royal rank check behind every update reads the player of the engine.
		GameEngine engine = new GameEngine(null);
		engine.SetPlayerInfo(new CreatureInfo());
		GameEngine.Instance = engine;

		MissionTable.Clear();
		// Three time-limit rows, one each of the Daily, Weekly and Jermi_Event sub types, each
		// with a repeat count of 1.
		MissionTable.LoadTimeLimit(new MemoryStream(Encoding.UTF8.GetBytes(
			"ID,IconURL,Sub_Type,Mission_Name,Mission_Desc,Condition,Condition_Type,Repeat_Count,Reward_Type_0,Reward_0,UI_Move\n" +
			"1,a,Daily,Hunt,d,c,t,1,Gold,100,Y\n" +
			"2,a,Weekly,Clear,d,c,t,1,Gold,100,N\n" +
			"3,a,Jermi_Event,Event,d,c,t,1,Gold,100,N\n")));
		// The synced missions outlive a table reload; each test starts without them.
		MissionTable.MissionSyncDataRefresh();
		// Only the root keys are used, so the status passed to TimeLimit does not matter here.
		MissionTable.DeleteSyncData(new[] { TimeLimit(1, 0).RootKey, TimeLimit(2, 0).RootKey, TimeLimit(3, 0).RootKey });
	}

	/// <summary>
	/// A synced time-limit mission whose root key ID and current ID are both the given table ID.
	/// </summary>
	static MissionSyncData TimeLimit(int id, MissionStatusType status)
	{
		MissionSyncData data = new MissionSyncData();
		data.RootKey.MissionType = MissionType.MISSION_TYPE_TIME_LIMIT;
		data.RootKey.ID = new MissionTableID(id);
		data.CurrentID = new MissionTableID(id);
		data.MissionStatus = status;
		return data;
	}

	[Fact]
	public void UpdatedMissionsOfTheRewardConfirmCountTheClearedTabs()
	{
		int updates = 0;
		System.Action onUpdate = () => updates++;
		// The event is static; the finally block takes the handler off so it counts no updates of
		// later tests.
		MissionTable.OnMissionsUpdated += onUpdate;
		try
		{
			MissionTable.AppendOrRefreshSyncData(new[] {
				TimeLimit(1, MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE),
				TimeLimit(2, MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE),
				TimeLimit(3, MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS) });

			// Mission 1 (Daily) counts at index 0 and mission 2 (Weekly) at index 1; mission 3 is
			// still in progress and counts nowhere.
			Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0, 0 }, MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT));
			Assert.True(MissionTable.IsNormalMissionTimeLimitClearInfos());
			Assert.False(MissionTable.IsEventMissionTimeLimitClearInfos());
			// One append of three missions raises the event once.
			Assert.Equal(1, updates);

			// The same mission again replaces its entry; a deleted one is counted no more.
			MissionTable.AppendOrRefreshSyncData(new[] { TimeLimit(3, MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE) });
			MissionTable.DeleteSyncData(new[] { TimeLimit(1, 0).RootKey, TimeLimit(2, 0).RootKey });
			// Mission 3, of the Jermi_Event sub type and now complete, counts at index 7, while 1
			// and 2 are gone.
			Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 1, 0 }, MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT));
			Assert.False(MissionTable.IsNormalMissionTimeLimitClearInfos());
			Assert.True(MissionTable.IsEventMissionTimeLimitClearInfos());
			// The second append and the delete each raise it once more: 1 + 1 + 1 = 3.
			Assert.Equal(3, updates);
		}
		finally
		{
			MissionTable.OnMissionsUpdated -= onUpdate;
			MissionTable.DeleteSyncData(new[] { TimeLimit(3, 0).RootKey });
			MissionTable.Clear();
		}
	}

	[Fact]
	public void ARefreshKeepsOnlyTimeLimitMissionsAndAMissGivesTheInvalidEntry()
	{
		MissionSyncData diary = new MissionSyncData();
		diary.RootKey.MissionType = MissionType.MISSION_TYPE_DIARY;
		diary.RootKey.ID = new MissionTableID(50);
		MissionTable.AppendOrRefreshSyncData(new[] { TimeLimit(1, MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE), diary });

		// The refresh drops the diary mission and keeps the completed time-limit one.
		MissionTable.MissionSyncDataRefresh();

		MissionSyncData found;
		Assert.True(MissionTable.GetSyncDataForMissionKey(TimeLimit(1, 0).RootKey, out found));
		Assert.Equal(MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE, found.MissionStatus);
		Assert.False(MissionTable.GetSyncDataForMissionKey(diary.RootKey, out found));
		// On a miss the out value is INVALID_MISSION_SYNC_DATA, compared here through its
		// CurrentID.
		Assert.Equal(MissionTable.INVALID_MISSION_SYNC_DATA.CurrentID, found.CurrentID);
		Assert.Equal(1, MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT)[0]);
		// Cleanup runs only after every assert above has passed.
		MissionTable.DeleteSyncData(new[] { TimeLimit(1, 0).RootKey });
		MissionTable.Clear();
	}

	[Fact]
	public void TheExplorationQuickInfoIsTheFinalStepRowOfTheMapAsked()
	{
		MissionTable.LoadExploration(new MemoryStream(Encoding.UTF8.GetBytes(
			"ID,MapID,S_Level,Sub_Type,Category_Type,Mission_Name,Mission_Desc,Condition_Type,Condition,Repeat_Count,Reward_Type_0,Reward_0,IconURL\n" +
			"21,1000060,1,Weekly_Sun,Final_Step,First map,d,t,c,1,Gold,100,a\n" +
			"22,1000061,1,Weekly_Sun,Final_Step,Second map,d,t,c,1,Gold,100,a\n")));
		try
		{
			// Both rows are final steps; the map ID picks row 22, not the first row loaded.
			Assert.Equal(22, MissionTable.GetMissionExplorationQuickInfo(new MapID(1000061)).ID);
		}
		finally
		{
			MissionTable.Clear();
		}
	}

	[Fact]
	public void EveryRowOfTheDiaryTableIsKeptAlsoTheGroupZeroRowsAtItsEnd()
	{
		MissionTable.LoadDiary(new MemoryStream(Encoding.UTF8.GetBytes(
			"ID,IconURL,Sub_Type,Mission_Name,Mission_Desc,Repeat_Count,Reward_Type_0,Reward_0,Require_Region_ID,Next_Mission_ID,Infinite_Repeat,Group_ID,RewardRoyalRankExp\n" +
			"11,a,Diary,First,d,1,Gold,100,0,12,N,1,60\n" +
			"12,a,Diary,Second,d,1,Gold,100,0,-1,N,1,60\n" +
			"13,a,Title,Third,d,1,Title,1,0,-1,N,0,0\n")));
		try
		{
			// Row 13 has Group_ID 0 and comes last, yet its name is found like the others.
			Assert.Equal(new[] { "First", "Second", "Third" }, new[] { 11, 12, 13 }.Select(id => MissionTable.GetMissionName(new MissionTableID(id))));
		}
		finally
		{
			MissionTable.Clear();
		}
	}
}
