using System.IO;
using System.Reflection;
using System.Text;
using Assets.Script;
using Assets.Script.Common;
using GameHost;
using ServerLibrary.Packets;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

/// <summary>
/// Joined to the Engine collection so xUnit never runs it in parallel with the other classes that
/// set Engine.Instance or fill the same static tables.
/// </summary>
[Collection("Engine")]
public class EventTests
{
	/// <summary>
	/// Wraps CSV text as a UTF-8 stream, the form AttendTable's loaders read, so a test can supply
	/// a small table inline.
	/// </summary>
	static MemoryStream Csv(string text)
	{
		return new MemoryStream(Encoding.UTF8.GetBytes(text));
	}

	[Fact]
	public void TheDayIsAttendedAtLoginAnAccrueTierIsClaimedOnceAnUnknownCouponIsRefusedAndTheMarbleDieNeedsPoints()
	{
		// The session is disposed at the end of the block whether or not an assertion fails.
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Eve");
			// The first login of the day attends: day 1 of the attendance and of the new-user event, by mail.
			Assert.True(session.Authorized.AttendReward);
			Assert.Equal(1, session.Authorized.AttendCount);
			// Assert.Single fails on zero or on more than one attend info, so the new-user event
			// must be the only one.
			Assert.Equal(AuthorizeConfirmPacket.EventType.NewUser, Assert.Single(session.Authorized.AttendInfos).EventType);
			// The login mailbox must hold exactly two mails in this order; ConvertAll maps each to
			// its MailTypeValue so the whole sequence is compared at once.
			Assert.Equal(new[] { 1000, 500 }, System.Array.ConvertAll(session.Authorized.MailBoxInfos, m => m.MailTypeValue));
			// The first accrue claim reaches tier 1 and puts a single gold mail in the client
			// updater; the identical second request is refused, so a tier pays once.
			AccrueRewardReceiveConfirmPacket accrue = session.Request<AccrueRewardReceiveConfirmPacket>(game, new AccrueRewardReceiveRequestPacket());
			Assert.Equal(1, accrue._MaxReceivedReward);
			Assert.Equal(MailType.Gold, Assert.Single(accrue._ClientUpdater._Mails).MailType);
			Assert.False(session.Request<AccrueRewardReceiveConfirmPacket>(game, new AccrueRewardReceiveRequestPacket()).IsSuccess);

			CouponRegisterConfirmPacket coupon = session.Request<CouponRegisterConfirmPacket>(game, new CouponRegisterRequestPacket { CouponCode = "ABCDEFGHIJKLMNOP" });
			Assert.Equal(GameServerStandIn.GameServer.ErrorUnknownCoupon, coupon.MessageIndex);

			// A fresh account starts on marble 1 with 0 points; with no points both a throw and a
			// reward claim are refused.
			MarbleInfoConfirmPacket marble = session.Request<MarbleInfoConfirmPacket>(game, new MarbleInfoRequestPacket());
			Assert.Equal(1, marble.MarbleID);
			Assert.Equal(0, marble.MarblePoint);
			Assert.False(session.Request<MarbleThrowConfirmPacket>(game, new MarbleThrowRequestPacket()).IsSuccess);
			Assert.False(session.Request<MarbleRewardConfirmPacket>(game, new MarbleRewardRequestPacket()).IsSuccess);
		}
	}

	[Fact]
	public void AnEasyStageClearGivesTheMarblePointsOfOneThrow()
	{
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Mab");
			// Each BattleEnd follows its own BattleStart on map 1010; the two ends differ only in
			// their first argument, false then true.
			session.Request<BattleStartConfirmPacket>(game, new BattleStartRequestPacket(new MapID(1010), new bool[4]));
			// Not cleared: no points.
			session.Request<BattleEndConfirmPacket>(game, new BattleEndRequestPacket(false, new Exp(0), new Gold(0), new BattleEndRequestPacket.CatchMonster[0], false, 30, new Assets.Script.Engine.BattleResult()));
			Assert.Equal(0, session.Request<MarbleInfoConfirmPacket>(game, new MarbleInfoRequestPacket()).MarblePoint);
			session.Request<BattleStartConfirmPacket>(game, new BattleStartRequestPacket(new MapID(1010), new bool[4]));
			session.Request<BattleEndConfirmPacket>(game, new BattleEndRequestPacket(true, new Exp(0), new Gold(0), new BattleEndRequestPacket.CatchMonster[0], false, 30, new Assets.Script.Engine.BattleResult()));
			// Stage 1-1 is Easy (Map_Level 0): MarblePointTable's EventMarbleStageEasyClear point, one throw's price.
			Assert.Equal(1, session.Request<MarbleInfoConfirmPacket>(game, new MarbleInfoRequestPacket()).MarblePoint);
			// The throw spends the single point, so the confirm reports 0 left and a second throw
			// is refused.
			MarbleThrowConfirmPacket thrown = session.Request<MarbleThrowConfirmPacket>(game, new MarbleThrowRequestPacket());
			Assert.True(thrown.IsSuccess);
			Assert.Equal(0, thrown.MarblePoint);
			Assert.False(session.Request<MarbleThrowConfirmPacket>(game, new MarbleThrowRequestPacket()).IsSuccess);
		}
	}

	[Fact]
	public void TheSurveyGivenAtLoginIsAnsweredOnceForItsMailedRewardAndNotShownAgainThatDay()
	{
		// SurveyTable is static: it is cleared and loaded from the data folder's SurveyTable.csv
		// before login so SurveyManager can find the survey id the authorize confirm carries.
		SurveyTable.Clear();
		using (FileStream table = File.OpenRead(Path.Combine(StartUp.FindData(), "AssetBundles/asset/table.ab/SurveyTable.csv")))
			SurveyTable.Load(table);
		// LastPollCheckDay is static; it is reset before the session and again after it, so the
		// day this test records does not close the survey for another test.
		LocalDataContainer.LastPollCheckDay = 0;
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Polly");
			SurveyManager survey = new SurveyManager();
			survey.Set(session.Authorized.SurveyID);
			Assert.True(survey.IsValidate);
			// One choice per question (0 for the first, 3 for the second); the same request object
			// is sent twice, the first paying one gem mail, the repeat refused.
			SurveyAnswerRequestPacket answer = new SurveyAnswerRequestPacket { SurveyID = session.Authorized.SurveyID, AnwserCount = 2,
				Answers = new[] { new SurveyAnswerInfo { SelectCount = 1, Answers = new[] { 0 } }, new SurveyAnswerInfo { SelectCount = 1, Answers = new[] { 3 } } } };
			SurveyAnswerConfirmPacket answered = session.Request<SurveyAnswerConfirmPacket>(game, answer);
			Assert.True(answered.IsSuccess);
			Assert.Equal(MailType.Gem, Assert.Single(answered.MailBoxInfos).MailType);
			Assert.False(session.Request<SurveyAnswerConfirmPacket>(game, answer).IsSuccess);
			// Answered (OnComplete's own step): the same day's survey stays closed.
			survey.OnUpdateDateInformation();
			// Set is called again after the date update so IsValidate is judged on the new date
			// information.
			survey.Set(session.Authorized.SurveyID);
			Assert.False(survey.IsValidate);
		}
		LocalDataContainer.LastPollCheckDay = 0;
		SurveyTable.Clear();
	}

	[Fact]
	public void TheAttendDialogsFindEachDaysRewardOfTheirTable()
	{
		AttendTable.Clear();
		// Rows after the header: id 1 has day 1 (100 gold) and day 2 (5 gems), id 2 has day 1 (50
		// gems).
		AttendTable.Load(Csv("AttendRewardID,Day,RewardType,Count\n1,1,Gold,100\n1,2,Gem,5\n2,1,Gem,50\n"));
		// Event table 7 has two days; only the first row fills Title and SubTitle, the second
		// leaves them empty.
		AttendTable.EventAttendLoad(Csv("TableID,Day,ProductType,RewardValue,Desc,Title,SubTitle,BackGroundURL\n" +
			"7,1,PackageItem,300,first,Spring,Come back,bg\n7,2,Gold,400,second,,,\n"));

		// AttendDialog asks for the day of the player's reward id; another id's days are apart.
		Assert.Equal(ProductType.Gem, AttendTable.GetInfo(1, 2).m_rewardType);
		Assert.Equal(50, AttendTable.GetInfo(2, 1).m_count);
		// A day that id 2 lacks gives null rather than another id's row.
		Assert.Null(AttendTable.GetInfo(2, 2));

		// AttendEventDialog shows the days in file order under the title of the first row.
		EventAttendInfo[] days = AttendTable.GetEventInfos(7);
		Assert.Equal(new[] { 300, 400 }, new[] { days[0].RewardValue, days[1].RewardValue });
		Assert.Equal("Spring", AttendTable.GetEventInfoTitle(7).m_title);
		// An unknown event table id gives an empty array, not null, since Assert.Empty would throw
		// on null.
		Assert.Empty(AttendTable.GetEventInfos(8));
		// Cleared because AttendTable is static and would carry these rows into later tests.
		AttendTable.Clear();
	}

	[Fact]
	public void TheConnectKeepRewardCountsWholeSecondsFromTheServersValueToHalfAnHour()
	{
		// A bare engine is installed as the global instance so the frame time set below is the one
		// ConnectKeepManager.Update sees.
		GameEngine engine = new GameEngine(null);
		GameEngine.Instance = engine;
		// m_unscaledDeltaTime is private, so reflection writes it directly to fake the length of
		// one frame.
		FieldInfo delta = typeof(GameEngine).GetField("m_unscaledDeltaTime", BindingFlags.Instance | BindingFlags.NonPublic);
		ConnectKeepManager keep = new ConnectKeepManager();

		// Before any value is set, even a 5 s frame leaves the count at 0.
		delta.SetValue(engine, 5f);
		keep.Update();
		Assert.Equal(0, keep.ConnectKeepKeepTime);

		// From 1790, fractions carry over: one 0.6 s frame leaves 1790, a second (1.2 s in all)
		// makes 1791 and keeps 0.2 s.
		keep.ConnectKeepKeepTime = 1790;
		delta.SetValue(engine, 0.6f);
		keep.Update();
		Assert.Equal(1790, keep.ConnectKeepKeepTime);
		keep.Update();
		Assert.Equal(1791, keep.ConnectKeepKeepTime);
		Assert.False(keep.RewardPossible);

		// 9.5 s plus the kept 0.2 s would pass 1800 s (half an hour); the count stops at the cap,
		// the reward becomes possible and the percent is 1 to three decimal places.
		delta.SetValue(engine, 9.5f);
		keep.Update();
		Assert.True(keep.RewardPossible);
		Assert.Equal(1f, keep.GetConnectTimePercent, 3);
		// A further frame leaves the count at 1800 rather than going past it.
		keep.Update();
		Assert.Equal(1800, keep.ConnectKeepKeepTime);
	}
}
