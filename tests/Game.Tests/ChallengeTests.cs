using System;
using Assets.Script.Common;
using GameHost;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using Xunit;

/// <summary>
/// The challenge menu's modes, dispatch, treasure chests and the settings against the game-server
/// stand-in through the client's own ClientNetwork (StandInSession), with the map table's challenge rows; the abyss and
/// the customer inquiry as the host taps them.
/// </summary>
[Collection("Engine")]
public class ChallengeTests : IDisposable
{
	readonly StandInSession m_session = new StandInSession();
	ClientNetwork m_game;
	SelectCreatureConfirmPacket m_select;

	public ChallengeTests()
	{
		m_game = m_session.Enter("Knights");
		m_select = Request<SelectCreatureConfirmPacket>(new SelectCreatureRequestPacket(new ClassID(1)));
	}

	public void Dispose()
	{
		m_session.Dispose();
	}

	TConfirm Request<TConfirm>(IPacket request) where TConfirm : class, IPacket
	{
		return m_session.Request<TConfirm>(m_game, request);
	}

	[Fact]
	public void AnInfinityTowerRunSpendsATicketGivesHonorPerFloorAndKeepsTheBestRecord()
	{
		// One level per tower map, which the end's level is written back into.
		InfinityTowerAdvancedStartAvailableInfo level = Assert.Single(m_select.InfinityTowerAdvancedStartAvailableInfos);
		Assert.Equal(1, level.InfinityTowerLevel);
		InfinityTowerInfoConfirmPacket info = Request<InfinityTowerInfoConfirmPacket>(new InfinityTowerInfoRequestPacket());
		Assert.Equal(5, info.TicketCount);
		Assert.Equal(0, info.Ranking);

		InfinityTowerStartConfirmPacket start = Request<InfinityTowerStartConfirmPacket>(new InfinityTowerStartRequestPacket(1, new bool[4]));
		Assert.True(start.IsSuccess);
		Assert.Equal(4, start.TicketCount);
		// The tower's waves begin when its loading is confirmed.
		Assert.True(Request<LoadingCompleteConfirmPacket>(new LoadingCompleteRequestPacket()).IsSuccess);
		// Three floors of level 1 at LocalFormulaTable's 10 honor each.
		InfinityTowerEnd_2_ConfirmPacket end = Request<InfinityTowerEnd_2_ConfirmPacket>(new InfinityTowerEnd_2_RequestPacket(3, 95000, false, new Assets.Script.Engine.BattleResult()));
		Assert.True(end.IsSuccess);
		Assert.Equal(30, end.HonorPoint);
		Assert.Equal(1, end.InfinityTowerAdvancedStartAvailableInfo.InfinityTowerLevel);

		// A give-up gives nothing and keeps the better record.
		Request<InfinityTowerStartConfirmPacket>(new InfinityTowerStartRequestPacket(1, new bool[4]));
		Assert.Equal(30, Request<InfinityTowerEnd_2_ConfirmPacket>(new InfinityTowerEnd_2_RequestPacket(0, 0, true, new Assets.Script.Engine.BattleResult())).HonorPoint);
		info = Request<InfinityTowerInfoConfirmPacket>(new InfinityTowerInfoRequestPacket());
		Assert.Equal(new object[] { 1, 3, 95000, 3 }, new object[] { info.Ranking, info.StageCount, info.PlayTime, info.TicketCount });
	}

	[Fact]
	public void AnInfinityTowerLevelThatIsNotATowerMapOrARunWithNoTicketsLeftIsRefused()
	{
		Assert.False(Request<InfinityTowerStartConfirmPacket>(new InfinityTowerStartRequestPacket(2, new bool[4])).IsSuccess);
		for (int i = 0; i < 5; i++)
		{
			Assert.True(Request<InfinityTowerStartConfirmPacket>(new InfinityTowerStartRequestPacket(1, new bool[4])).IsSuccess);
		}
		InfinityTowerStartConfirmPacket refused = Request<InfinityTowerStartConfirmPacket>(new InfinityTowerStartRequestPacket(1, new bool[4]));
		Assert.False(refused.IsSuccess);
		Assert.Equal(0, refused.TicketCount);
	}

	[Fact]
	public void ADayDungeonCountsTodaysPlaysUpToItsCapAndItsClearGivesTheGoldWon()
	{
		WeekdayDungeonInfoConfirmPacket info = Request<WeekdayDungeonInfoConfirmPacket>(new WeekdayDungeonInfoRequestPacket());
		Assert.Equal((WeekdayType)(int)DateTime.Now.DayOfWeek, info.WeekdayDungeonInfos[0].WeekdayType);
		Assert.Equal(0, info.WeekdayDungeonInfos[0].Count);

		Assert.True(Request<WeekdayDungeonStartConfirmPacket>(new WeekdayDungeonStartRequestPacket(new MapID(1000050), new bool[4])).IsSuccess);
		WeekdayDungeonEndConfirmPacket end = Request<WeekdayDungeonEndConfirmPacket>(new WeekdayDungeonEndRequestPacket(true, new Gold(250), new Assets.Script.Engine.BattleResult(), 60));
		Assert.True(end.IsStageCleared);
		Assert.Equal(10000 + 250, end.Gold.RawValue);

		// FormulaTable allows three plays a day; a map that is no day dungeon is refused.
		Request<WeekdayDungeonStartConfirmPacket>(new WeekdayDungeonStartRequestPacket(new MapID(1000050), new bool[4]));
		Request<WeekdayDungeonStartConfirmPacket>(new WeekdayDungeonStartRequestPacket(new MapID(1000050), new bool[4]));
		Assert.False(Request<WeekdayDungeonStartConfirmPacket>(new WeekdayDungeonStartRequestPacket(new MapID(1000050), new bool[4])).IsSuccess);
		Assert.False(Request<WeekdayDungeonStartConfirmPacket>(new WeekdayDungeonStartRequestPacket(new MapID(1010), new bool[4])).IsSuccess);
		Assert.Equal(3, Request<WeekdayDungeonInfoConfirmPacket>(new WeekdayDungeonInfoRequestPacket()).WeekdayDungeonInfos[0].Count);
	}

	[Fact]
	public void AProofTowerFloorClearedBecomesTheLastClearAndAFloorPastTheNextIsRefused()
	{
		Assert.Equal(-1, Request<ProofTowerInfoConfirmPacket>(new ProofTowerInfoRequestPacket()).LastClearMapID);
		Assert.False(Request<ProofTowerStartConfirmPacket>(new ProofTowerStartRequestPacket(new MapID(1000081), new bool[4])).IsSuccess);

		// A lost floor changes nothing; a cleared one is kept.
		Assert.True(Request<ProofTowerStartConfirmPacket>(new ProofTowerStartRequestPacket(new MapID(1000080), new bool[4])).IsSuccess);
		Assert.False(Request<ProofTowerEndConfirmPacket>(new ProofTowerEndRequestPacket(false, new Assets.Script.Engine.BattleResult())).IsClear);
		Assert.Equal(-1, Request<ProofTowerInfoConfirmPacket>(new ProofTowerInfoRequestPacket()).LastClearMapID);
		Request<ProofTowerStartConfirmPacket>(new ProofTowerStartRequestPacket(new MapID(1000080), new bool[4]));
		Assert.True(Request<ProofTowerEndConfirmPacket>(new ProofTowerEndRequestPacket(true, new Assets.Script.Engine.BattleResult())).IsClear);
		Assert.Equal(1000080, Request<ProofTowerInfoConfirmPacket>(new ProofTowerInfoRequestPacket()).LastClearMapID);
		// An end with no floor started is refused.
		Assert.False(Request<ProofTowerEndConfirmPacket>(new ProofTowerEndRequestPacket(true, new Assets.Script.Engine.BattleResult())).IsSuccess);
	}

	[Fact]
	public void ADispatchNeedsItsRequiredClearAndFinishedEarlyForGemsGivesItsRewardsOnce()
	{
		// Map 1 needs stage 1010 cleared.
		Assert.False(Request<DispatchStartConfirmPacket>(new DispatchStartRequestPacket { _TableMapID = 1, _ClassType = new[] { 1 } }).IsSuccess);
		Request<BattleStartConfirmPacket>(new BattleStartRequestPacket(new MapID(1010), new bool[4]));
		Request<BattleEndConfirmPacket>(new BattleEndRequestPacket(true, new Exp(0), new Gold(0), new BattleEndRequestPacket.CatchMonster[0], false, 30, new Assets.Script.Engine.BattleResult()));

		DispatchStartConfirmPacket start = Request<DispatchStartConfirmPacket>(new DispatchStartRequestPacket { _TableMapID = 1, _ClassType = new[] { 1 } });
		Assert.True(start.IsSuccess);
		DispatchMapInfo away = start._ClientUpdater._DispatchMapInfos[0]._UpsertItem[0];
		Assert.InRange(away._RemainTime, 599, 600);
		// One dispatch at a time, and it is not over yet.
		Assert.False(Request<DispatchStartConfirmPacket>(new DispatchStartRequestPacket { _TableMapID = 2, _ClassType = new[] { 1 } }).IsSuccess);
		Assert.False(Request<DispatchEndConfirmPacket>(new DispatchEndRequestPacket { _TableMapID = 1, _OPCode = DispatchEndRequestPacket.OPCodeType.COMPLETE }).IsSuccess);
		Assert.Equal(1, Request<DispatchInfoConfirmPacket>(new DispatchInfoRequestPacket())._DispatchMapInfos[0]._TableMapID);

		// Finished at once: Finish_Gem (10) for the time left, and one, less the gem it gives; its 100 gold.
		DispatchEndConfirmPacket end = Request<DispatchEndConfirmPacket>(new DispatchEndRequestPacket { _TableMapID = 1, _OPCode = DispatchEndRequestPacket.OPCodeType.USEGEM });
		Assert.True(end.IsSuccess);
		Assert.InRange(end._ClientUpdater._Gems[0]._TotalGem.RawValue, 100 - 11 + 1, 100 - 10 + 1);
		Assert.Equal(100, end._ClientUpdater._Golds[0]._UpdateGold.RawValue);
		Assert.Equal(1, end._ClientUpdater._DispatchMapInfos[0]._DeleteItem[0]._TableMapID);
		Assert.Empty(Request<DispatchInfoConfirmPacket>(new DispatchInfoRequestPacket())._DispatchMapInfos);
		Assert.False(Request<DispatchEndConfirmPacket>(new DispatchEndRequestPacket { _TableMapID = 1, _OPCode = DispatchEndRequestPacket.OPCodeType.REMOVE }).IsSuccess);
	}

	[Fact]
	public void AClearedStageGivesATreasureBoxThatOpensInAReleaseSlotAndEarlyForGems()
	{
		TreasureBoxInfos none = Request<TreasureBoxInfoConfirmPacket>(new TreasureBoxInfoRequestPacket())._TreasureBoxInfos;
		Assert.Empty(none._TreasureBoxItems);
		Assert.Equal(1, none._OpenSlotMaxCount);
		for (int i = 0; i < 2; i++)
		{
			Request<BattleStartConfirmPacket>(new BattleStartRequestPacket(new MapID(1010), new bool[4]));
			Request<BattleEndConfirmPacket>(new BattleEndRequestPacket(true, new Exp(0), new Gold(0), new BattleEndRequestPacket.CatchMonster[0], false, 30, new Assets.Script.Engine.BattleResult()));
		}
		TreasureBoxItem[] boxes = Request<TreasureBoxInfoConfirmPacket>(new TreasureBoxInfoRequestPacket())._TreasureBoxInfos._TreasureBoxItems;
		Assert.Equal(2, boxes.Length);

		// (The client takes each of these replies as a success: only _Result tells.) One release slot: the first box goes in it, the second waits; a box still closed cannot be opened.
		TreasureBoxOpenStartConfirmPacket opening = Request<TreasureBoxOpenStartConfirmPacket>(new TreasureBoxOpenStartRequestPacket { _SortNum = boxes[0]._SortNum });
		Assert.Equal(0, opening._Result);
		Assert.Equal(0, opening._ClientUpdater._TreasureBoxs[0]._UpdateItem[0]._OpenSlotIndex);
		Assert.False(Request<TreasureBoxOpenStartConfirmPacket>(new TreasureBoxOpenStartRequestPacket { _SortNum = boxes[1]._SortNum })._Result == 0);
		Assert.False(Request<TreasureBoxOpenEndConfirmPacket>(new TreasureBoxOpenEndRequestPacket { _SortNum = boxes[1]._SortNum, _OPCode = TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM })._Result == 0);
		Assert.False(Request<TreasureBoxOpenEndConfirmPacket>(new TreasureBoxOpenEndRequestPacket { _SortNum = boxes[0]._SortNum, _OPCode = TreasureBoxOpenEndRequestPacket.OPCodeType.COMPLETE })._Result == 0);

		// Open at once: Open_Cost (30) for the time left and one, less the 5 gems it gives; its 500 gold.
		TreasureBoxOpenEndConfirmPacket opened = Request<TreasureBoxOpenEndConfirmPacket>(new TreasureBoxOpenEndRequestPacket { _SortNum = boxes[0]._SortNum, _OPCode = TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM });
		Assert.Equal(0, opened._Result);
		Assert.InRange(opened._ClientUpdater._Gems[0]._TotalGem.RawValue, 100 - 31 + 5, 100 - 30 + 5);
		Assert.Equal(500, opened._ClientUpdater._Golds[0]._UpdateGold.RawValue);

		// The second slot costs TreasureBoxOpenCostTable's 50 gems; the third needs level 10.
		TreasureBoxOpenSlotExpansionConfirmPacket slot = Request<TreasureBoxOpenSlotExpansionConfirmPacket>(new TreasureBoxOpenSlotExpansionRequestPacket());
		Assert.Equal(0, slot._Result);
		Assert.Equal(2, slot._OpenSlotMaxCount);
		Assert.False(Request<TreasureBoxOpenSlotExpansionConfirmPacket>(new TreasureBoxOpenSlotExpansionRequestPacket())._Result == 0);
		Assert.Single(Request<TreasureBoxInfoConfirmPacket>(new TreasureBoxInfoRequestPacket())._TreasureBoxInfos._TreasureBoxItems);
	}

	[Fact]
	public void AWithdrawnAccountIsForgottenSoItsTokenAndNameMakeANewOne()
	{
		Assert.True(Request<SecessionConfirmPacket>(new SecessionRequestPacket()).IsSuccess);
		m_game.Close();
		m_game = m_session.Enter("Knights");
		Assert.Empty(m_session.Authorized.CreatureInfos);
	}

	[Fact]
	public void AnExplorationSpendsADayTicketOrItsGemsAndWhatIsPickedUpIsKept()
	{
		Assert.Equal(3, Request<ExplorationInfoConfirmPacket>(new ExplorationInfoRequestPacket()).ExplorationDayTicket);
		Assert.False(Request<ExplorationStartConfirmPacket>(new ExplorationStartRequestPacket(new MapID(1010), UserID.Invalid, 0, null, false)).IsSuccess);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Request<ExplorationStartConfirmPacket>(new ExplorationStartRequestPacket(new MapID(1000060), UserID.Invalid, 0, null, false)).IsSuccess);
		}
		// No day ticket left: only a start paid in gems (the map asks none) goes.
		Assert.False(Request<ExplorationStartConfirmPacket>(new ExplorationStartRequestPacket(new MapID(1000060), UserID.Invalid, 0, null, false)).IsSuccess);
		Assert.True(Request<ExplorationStartConfirmPacket>(new ExplorationStartRequestPacket(new MapID(1000060), UserID.Invalid, 0, null, true)).IsSuccess);
		Assert.Equal(0, Request<ExplorationInfoConfirmPacket>(new ExplorationInfoRequestPacket()).ExplorationDayTicket);

		Assert.True(Request<ZoneEnterConfirmPacket>(new ZoneEnterRequestPacket(2)).IsHost);
		Request<ExplorationPickUpItemConfirmPacket>(new ExplorationPickUpItemRequestPacket(new StackItemTableID(30001), 2, 7));
		StackInventoryItem potions = Array.Find(Request<SelectCreatureConfirmPacket>(new SelectCreatureRequestPacket(new ClassID(1))).StackInventoryItems, s => s.StackItemTableID == new StackItemTableID(30001));
		Assert.Equal(10 + 2, potions.Count);
	}

	/// <summary>
	/// A zone's warning switched on with the own player inside plays the zone's warning track, and switched off gives
	/// the scene's music back.
	/// </summary>
	[Fact]
	public void AnExplorationZonesWarningPlaysItsWarningTrackForTheOwnPlayerInside()
	{
		IEngine engine = Assets.Script.Engine.Engine.Instance;
		Assets.Script.Engine.Engine.Instance = new Assets.Script.Engine.Engine(null);
		UnityEngine.GameObject audio = new UnityEngine.GameObject("audio");
		UnityEngine.GameObject playerObject = new UnityEngine.GameObject("player");
		UnityEngine.GameObject zoneObject = new UnityEngine.GameObject("zone");
		try
		{
			audio.AddComponent<AudioController>();
			playerObject.SetActive(false);
			Assets.Script.Engine.CreatureScript player = playerObject.AddComponent<Assets.Script.Engine.CreatureScript>();
			player.m_netID = 7;
			Assets.Script.Engine.Engine.Instance.Player = player;
			Assets.Script.Logic.Exploration.ExplorationRespawnManagerScript zone = zoneObject.AddComponent<Assets.Script.Logic.Exploration.ExplorationRespawnManagerScript>();
			zone.m_audioID = "ZoneWarning";
			// No fade, so a track stopped is gone at once.
			zone.m_audioFadeTime = 0f;
			zone.OnActivateRespawn(player);

			zone.SetWarningState(true);
			Assert.True(AudioController.IsPlaying("ZoneWarning"));
			zone.SetWarningState(false);
			Assert.False(AudioController.IsPlaying("ZoneWarning"));
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(zoneObject);
			UnityEngine.Object.DestroyImmediate(playerObject);
			UnityEngine.Object.DestroyImmediate(audio);
			Assets.Script.Engine.Engine.Instance = engine;
		}
	}
	/// <summary>
	/// As the user taps it: stage 1-1 cleared (the abyss's PreviousMap), then the challenge menu's abyss, its lowest map
	/// started alone from the waiting room; its three waves' monsters fought (they strike the core too), the host's
	/// DefenceModeClear ends it and the result shows the core's HP left.
	/// </summary>
	[Fact]
	public void AnAbyssPlayedAloneClearsItsWavesAndShowsTheCoresHpOnItsResult()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			ClearStageOneOne();
			foreach (string button in new[] { "m_challengeModeButton", "m_challengeModeRenderers0", "m_joinButton", "startButton", "_startButton" })
			{
				StartTests.RunUntil(() => Commands.Tap(button), button);
				UnityEngine.Host.RunFrames(60);
			}
			// The three waves' two monsters each, fought by the player; they strike the core too.
			StartTests.RunUntil(() => { lock (log) return log.FindAll(line => line == "[game] DefenceStartWave").Count == 3; }, "the third wave");
			StartTests.RunUntil(() => { lock (log) return log.Contains("[game] DefenceModeClear"); }, "the last wave beaten");
			int coreHp = (int)(Assets.Script.Engine.Engine.Instance.Core.HpRate * 100);
			Assert.True(coreHp < 100);
			StartTests.RunUntil(() => Commands.Look().Contains("DefenceReasultStonHP"), "the abyss's result");
			Assert.Contains(coreHp + "%", Commands.Look());
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	// Stage 1-1 cleared from the camp (the modes' PreviousMap), back in the camp with the HUD's buttons on.
	static void ClearStageOneOne()
	{
		StageTests.Start("Stage 1-1");
		Assert.True(Commands.Tap("autoCombatButtonToggle"));
		StageTests.Fight(() => Commands.Look().Contains("ResultRewardGold 60"), "the stage's result");
		UnityEngine.Host.RunFrames(150);
		Assert.True(Commands.Tap("m_closeButton")); // the level-up notice
		UnityEngine.Host.RunFrames(30);
		Assert.True(Commands.Tap("m_exitButton"));
		StartTests.RunUntil(() => Commands.Look().Contains("<m_attendButton>"), "the camp");
		StartTests.RunUntil(() => Commands.Tap("m_exitButton"), "the event missions");
		Commands.Run("move 100 0 0.5");
		StartTests.RunUntil(() => Assets.Script.Engine.Engine.Instance.UIContainer.HudScene.IsPossibleButtonEvent, "the HUD's buttons after a move");
	}

	// The challenge menu's day dungeon started; returns its battle logic once the stage has loaded.
	static Assets.Script.WeekdayDungeonLogicScript StartDayDungeon()
	{
		foreach (string button in new[] { "m_challengeModeButton", "m_challengeModeRenderers3", "rendererButton", "startButton" })
		{
			StartTests.RunUntil(() => Commands.Tap(button), button);
			UnityEngine.Host.RunFrames(30);
		}
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<Assets.Script.WeekdayDungeonLogicScript>() != null, "the day dungeon");
		return UnityEngine.Object.FindObjectOfType<Assets.Script.WeekdayDungeonLogicScript>();
	}

	/// <summary>
	/// As the user taps it, on a day dungeon whose scene drops gold: its timer (cut to 2 s) ends it and the result shows its play time.
	/// </summary>
	[Fact]
	public void ADayDungeonThatDropsGoldShowsItsResult()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			ClearStageOneOne();
			var dungeon = StartDayDungeon();
			dungeon.m_isGoldDrop = true;
			// Its combat timer counts the wall clock: given 2 s, frames run at the host's 30 a second until they are over.
			dungeon.GetComponent<Assets.Script.CombatTimer>().m_gameTime = 2f;
			Func<bool> ended = () => { lock (log) return log.Contains("[game] WeekdayDungeonEndRequest -> WeekdayDungeonEndConfirm"); };
			for (int frame = 0; !ended(); frame++)
			{
				Assert.True(frame < 900, "the day dungeon's end within 30 s; the screen shows:\n" + Commands.Look());
				UnityEngine.Host.Step(1f / 30f);
				System.Threading.Thread.Sleep(33);
			}
			StartTests.RunUntil(() => Commands.Look().Contains("<m_buttons1>"), "the result");
			// Its play time, the timer's 2 s (or a few more on a slow machine).
			Assert.Contains("PlayTime" + Environment.NewLine + "00:0", Commands.Look());
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	// .NET reads SSL_CERT_FILE from the process's own (native) environment when it builds its first certificate chain.
	[System.Runtime.InteropServices.DllImport("libc")]
	static extern int setenv(string name, string value, int overwrite);

	/// <summary>
	/// As the user taps it: settings, the customer centre, a category picked, an inquiry typed and sent. Config.dat's
	/// MailServerURL and MailServerPort point the dialog's SMTP client at the mail stand-in, whose certificate is trusted as
	/// the README's SSL_CERT_FILE trusts it: the mail arrives over STARTTLS and AUTH, its subject the category and the
	/// subject, its body the reply address and the text; the dialog shows its success and turns its send button off.
	/// </summary>
	[Fact]
	public void AnInquiryArrivesAtTheMailServerOverStartTlsAndTheDialogShowsItsSuccess()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var mails = new System.Collections.Generic.List<string>();
		var server = MailServerStandIn.MailServer.Start(port, line => { lock (mails) mails.Add(line); });
		setenv("SSL_CERT_FILE", MailServerStandIn.MailServer.CertificateFile, 1);
		try
		{
			StartTests.ToTheCamp((errors, log) =>
			{
				System.IO.File.AppendAllText(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Config.dat"), "MailServerPort=" + port + "\n");
				Config.LoadFromData();
				foreach (string button in new[] { "m_settingButton", "_Button1", "m_customerCenterButton", "m_renderer(Clone)@CSUICatalog03" })
				{
					StartTests.RunUntil(() => Commands.Tap(button), button);
					UnityEngine.Host.RunFrames(30);
				}
				Assert.True(Commands.Type("m_ReceiveAddress", "player@localhost"));
				Assert.True(Commands.Type("m_Subject", "Hello"));
				Assert.True(Commands.Type("m_Body", "My sword is gone"));
				// The dialog gives a send 1 s (m_timeOut), which a busy machine's first TLS handshake may pass: the failure notice
				// closed and the send tapped again, as a user would.
				for (int tries = 0; tries < 3 && !Commands.Look().Contains("CSUIMailSuccess"); tries++)
				{
					if (Commands.Look().Contains("CSUIMailFailed"))
					{
						Assert.True(Commands.Tap("ConfirmButton"));
						StartTests.RunUntil(() => !Commands.Look().Contains("CSUIMailFailed"), "the failure notice closed");
					}
					Assert.True(Commands.Tap("m_sendButton"));
					StartTests.RunUntil(() => Commands.Look().Contains("CSUIMail"), "the send's notice");
				}
				Assert.Contains("<m_sendButton> (disabled)", Commands.Look());
				Assert.Contains("CSUIMailSuccess", Commands.Look());
				lock (mails)
					Assert.Contains(mails, mail => mail.StartsWith("[mail] from inquiry@localhost to inquiry@localhost: [CSUICatalog03] Hello\n") && mail.Contains("player@localhost") && mail.Contains("My sword is gone"));
				lock (errors)
					Assert.True(errors.Count == 0, string.Join("\n", errors));
			});
		}
		finally
		{
			server.Shutdown();
		}
	}
}
