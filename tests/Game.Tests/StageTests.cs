using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// The stages against the game-server stand-in through the client's own ClientNetwork: a normal
/// stage's start, revive and end, and the sweep of a cleared stage, with the map table's rows.
/// </summary>
[Collection("Engine")]
public class StageTests : IDisposable
{
	readonly StandInSession m_session = new StandInSession();
	readonly ClientNetwork m_game;

	public StageTests()
	{
		m_game = m_session.Enter("Knights");
	}

	public void Dispose()
	{
		m_session.Dispose();
	}

	TConfirm Request<TConfirm>(ClientNetwork network, IPacket request) where TConfirm : class, IPacket
	{
		return m_session.Request<TConfirm>(network, request);
	}

	BattleEndConfirmPacket Play(int mapID, bool cleared, int seconds)
	{
		BattleStartConfirmPacket start = Request<BattleStartConfirmPacket>(m_game, new BattleStartRequestPacket(new MapID(mapID), new bool[4]));
		Assert.True(start.IsSuccess);
		return Request<BattleEndConfirmPacket>(m_game, new BattleEndRequestPacket(cleared, new Exp(30), new Gold(15), new BattleEndRequestPacket.CatchMonster[0], false, seconds, new BattleResult()));
	}

	[Fact]
	public void ANormalStageSpendsItsTicketAndItsClearGivesExpGoldAndStarsThatSelectRemembers()
	{
		BattleStartConfirmPacket start = Request<BattleStartConfirmPacket>(m_game, new BattleStartRequestPacket(new MapID(1010), new bool[4]));
		Assert.True(start.IsSuccess);
		Assert.Equal(29, start.TicketCount); // of the 30 a new account has

		// Stage 1-1 gives 100 exp and 50 gold of its own, with the 30 exp and 15 gold won in it.
		BattleEndConfirmPacket end = Request<BattleEndConfirmPacket>(m_game, new BattleEndRequestPacket(true, new Exp(30), new Gold(15), new BattleEndRequestPacket.CatchMonster[0], false, 120, new BattleResult()));
		Assert.True(end.IsSuccess && end.IsStageCleared);
		Assert.Equal(new MapID(1010), end.MapID);
		Assert.Equal(130, end.WinExp.RawValue);
		// Level 1 needs 100 exp: level 2 with 30.
		Assert.Equal(2, end.Level.RawValue);
		Assert.Equal(30, end.Exp.RawValue);
		Assert.Equal(10000 + 65, end.Gold.RawValue);
		Assert.Equal(1, end.MapClearLevel.RawValue); // within the normal record time only

		// A lost stage gives nothing and keeps the better clear.
		BattleEndConfirmPacket lost = Play(1010, false, 10);
		Assert.False(lost.IsStageCleared);
		Assert.Equal(10000 + 65, lost.Gold.RawValue);
		SelectCreatureConfirmPacket select = Request<SelectCreatureConfirmPacket>(m_game, new SelectCreatureRequestPacket(new ClassID(1)));
		MapClearInfo clear = Assert.Single(select.MapClearInfos);
		Assert.Equal(new MapID(1010), clear.MapID);
		Assert.Equal(1, clear.Level.RawValue);
	}

	[Fact]
	public void ASpentTicketComesBackOnlyAfterItsInterval()
	{
		// The next ticket comes FormulaTable's Normal_Refresh_Sec later (TicketManager's interval for it), not at once.
		BattleStartConfirmPacket start = Request<BattleStartConfirmPacket>(m_game, new BattleStartRequestPacket(new MapID(1010), new bool[4]));
		Assert.Equal(29, start.TicketCount);
		Assert.Equal(600, start.RemainSec);
		// The stand-in's clock moved on, as no test waits 600 s: the running interval began 599 s ago, then 600 s ago.
		Account account = ((List<Account>)typeof(GameServer).GetField("m_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_session.Server))[0];
		BattleStartRequestPacket refused = new BattleStartRequestPacket(new MapID(999), new bool[4]);
		account.UserTicketInfos[(int)UserTicketType.PVE].UpdateTime -= 599 * TimeSpan.TicksPerSecond;
		Assert.Equal(29, Request<BattleStartConfirmPacket>(m_game, refused).TicketCount);
		account.UserTicketInfos[(int)UserTicketType.PVE].UpdateTime -= TimeSpan.TicksPerSecond;
		Assert.Equal(30, Request<BattleStartConfirmPacket>(m_game, refused).TicketCount);
	}

	[Fact]
	public void ARevivePaysItsGemsInAStageOnlyAndAMapNotInTheTableIsRefused()
	{
		Assert.False(Request<BattleStartConfirmPacket>(m_game, new BattleStartRequestPacket(new MapID(999), new bool[4])).IsSuccess);
		Request<BattleStartConfirmPacket>(m_game, new BattleStartRequestPacket(new MapID(1010), new bool[4]));
		BattleReviveConfirmPacket revive = Request<BattleReviveConfirmPacket>(m_game, new BattleReviveRequestPacket());
		Assert.True(revive.IsSuccess);
		Assert.Equal(100 - 10, revive.RemainGem.RawValue); // FormulaTable Revive_Using_Gem
		Request<BattleEndConfirmPacket>(m_game, new BattleEndRequestPacket(false, Exp.Zero, Gold.Zero, new BattleEndRequestPacket.CatchMonster[0], false, 10, new BattleResult()));
		Assert.False(Request<BattleReviveConfirmPacket>(m_game, new BattleReviveRequestPacket()).IsSuccess);
	}

	[Fact]
	public void ASweepTakesATicketOfAThreeStarStageAndGivesItsRewardsThenGems()
	{
		// Not cleared with three stars yet; a new account's sweep tickets are full.
		ExtinctStageConfirmPacket refused = Request<ExtinctStageConfirmPacket>(m_game, new ExtinctStageRequestPacket(new MapID(1010), 0));
		Assert.False(refused.IsSuccess);
		Assert.Equal(3, refused.ExtinctTicketCount);
		Assert.Equal(3, refused.ExtinctMaxTicketCount);

		Play(1010, true, 30);
		ExtinctStageConfirmPacket swept = null;
		for (int i = 0; i < 3; i++)
		{
			swept = Request<ExtinctStageConfirmPacket>(m_game, new ExtinctStageRequestPacket(new MapID(1010), 0));
			Assert.True(swept.IsSuccess);
		}
		Assert.Equal(0, swept.ExtinctTicketCount);
		Assert.Equal(100, swept.WinExp.RawValue);
		Assert.Equal(10000 + 65 + 3 * 50, swept.Gold.RawValue);
		Assert.Equal(30 - 4, swept.NormalTicketCount);

		// No sweep ticket left: a ticket sweep fails; one paid in gems takes the accumulated table's first price.
		Assert.False(Request<ExtinctStageConfirmPacket>(m_game, new ExtinctStageRequestPacket(new MapID(1010), 0)).IsSuccess);
		swept = Request<ExtinctStageConfirmPacket>(m_game, new ExtinctStageRequestPacket(new MapID(1010), 1));
		Assert.True(swept.IsSuccess);
		Assert.Equal(100 - 10, swept.Gem.RawValue);
		Assert.Equal(1, swept.AccumulatedGemUseCount);

		// Two tickets bought (the count sent): the expansion table's row from the cap 3 to 5, for its 50 gems.
		ExtinctTicketAddConfirmPacket added = Request<ExtinctTicketAddConfirmPacket>(m_game, new ExtinctTicketAddRequestPacket(2));
		Assert.True(added.IsSuccess);
		Assert.Equal(2, added.RemainTicketCount);
		Assert.Equal(5, added.MaxTicketCount);
		Assert.Equal(100 - 10 - 50, added.RemainGem.RawValue);
	}

	/// <summary>
	/// As the user taps it, from one camp start: stage 1-1 from the world map won by auto-play (its two monsters killed:
	/// the clear and BattleEnd), the result with the map's gold and the monsters', back to the camp; then stage 1-2, whose
	/// monster beats the player: the revive dialog, a revive for the formula's 10 gems (BattleRevive), and giving up ends it
	/// not cleared.
	/// </summary>
	[Fact]
	public void AStageIsWonByItsFightAndADefeatIsRevivedForGems()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Assets.Script.Engine.Engine.Instance;
			Start("Stage 1-1");
			// The combat HUD's guild battle and warfare blocks are their own (their logic scripts cast to them for the guilds'
			// names, scores and gauges).
			Assert.IsType<CombatHUDLeftBlockGuildBattle>(engine.UIContainer.CombatHUDScene._CombatHudLeftBlocks[3]);
			Assert.IsType<CombatHUDLeftBlockGuildWarFare>(engine.UIContainer.CombatHUDScene._CombatHudLeftBlocks[5]);
			Assert.True(Commands.Tap("autoCombatButtonToggle"));
			Fight(() => Commands.Look().Contains("ResultRewardGold 60"), "the result dialog");
			Assert.Equal(10060, engine.InventoryManager.CurrentGold.m_value); // 50 the map's, 5 each monster's
			Assert.True(engine.IsClearedMap(new MapID(1010)));
			UnityEngine.Host.RunFrames(150);
			// The notice's level is its title labels'; PlayerLevelUp holds no {0} (its guardian form reads it unformatted).
			Assert.Contains(Environment.NewLine + "PlayerLevelUp" + Environment.NewLine, Commands.Look());
			Assert.True(Commands.Tap("m_closeButton")); // the level-up notice
			UnityEngine.Host.RunFrames(30);
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Look().Contains("<m_attendButton>"), "the camp");
			StartTests.RunUntil(() => Commands.Tap("m_exitButton"), "the event dialog");
			Commands.Run("move 100 0 0.5");
			StartTests.RunUntil(() => engine.UIContainer.HudScene.IsPossibleButtonEvent, "the HUD's buttons");

			Start("Stage 1-2");
			Fight(() => Commands.Look().Contains("<revivalButton>"), "the revive dialog");
			// The death names its killer (a player is no mount that goes groggy at 0 HP and dies with none).
			Assert.Equal(CreatureType.Monster, engine.CreatureRepository.Get(engine.Player.AttackerNetID).CreatureType);
			Assert.True(Commands.Tap("revivalButton"));
			StartTests.RunUntil(() => !engine.Player.IsDead, "the revive");
			Assert.Equal(90, engine.InventoryManager.CurrentGem.RawValue);
			Fight(() => engine.Player.IsDead, "the monster's hit on the revived player");
			Assert.True(Commands.Tap("pauseButton"));
			UnityEngine.Host.RunFrames(30);
			Assert.True(Commands.Tap("_Button0"));
			UnityEngine.Host.RunFrames(30);
			Assert.True(Commands.Tap("ConfirmButton"));
			StartTests.RunUntil(() => Commands.Look().Contains("<m_attendButton>"), "the camp");
			Assert.False(engine.IsClearedMap(new MapID(1020)));
			// Stage 1-1's sweep from its room (three stars): the first-time notice's confirm sends ExtinctStage.
			StartTests.RunUntil(() => Commands.Tap("m_exitButton"), "the event dialog");
			Commands.Run("move 100 0 0.5");
			StartTests.RunUntil(() => engine.UIContainer.HudScene.IsPossibleButtonEvent, "the HUD's buttons");
			Assert.True(Commands.Tap("m_combatButton"));
			// The chapter's stars name their colour as NGUI's six hex digits (the dialog's colour is black).
			StartTests.RunUntil(() => Commands.Look().Contains("AcquisitionOfMedal"), "the world map's stars");
			Assert.Contains("AcquisitionOfMedal 3 6 000000" + Environment.NewLine, Commands.Look());
			StartTests.RunUntil(() => Commands.Tap("_WorldMapRenderer(Clone)@Stage 1-1"), "the world map");
			StartTests.RunUntil(() => Commands.Tap("m_extinct1StageButton"), "the room dialog");
			StartTests.RunUntil(() => Commands.Tap("m_confrimButton"), "the sweep's notice");
			StartTests.RunUntil(() => Commands.Look().Contains("PassRewardDialogTitle"), "the sweep's reward");
			StartTests.RunUntil(() => Commands.Tap("_PassRewardDialog(Clone)/m_closeButton"), "the sweep's close button");
			StartTests.RunUntil(() => !Commands.Look().Contains("PassRewardDialogTitle"), "the sweep's reward closed");
			lock (log)
				Assert.Contains("[game] BattleReviveRequest -> BattleReviveConfirm", log);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}

	/// <summary>
	/// The offline start (README's line): S01_Stage loaded first has stage 1-1's two monsters; auto-play kills them and
	/// DummyNetwork's BattleEnd gives the result with their exp.
	/// </summary>
	[Fact]
	public void TheOfflineStartsStageIsWonByItsFight()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			StartTests.RunUntil(() => Commands.Tap("autoCombatButtonToggle"), "the stage");
			// The scene's blocking table load reads the tables the start's coroutine reads, the treasure boxes' too.
			Assert.NotNull(TreasureBox_RewardTable.GetTreasureBoxRewardInfo(1));
			Assert.NotNull(TreasureBox_OpenCostTable.GetOpenCostInfo(2));
			Fight(() => Commands.Look().Contains("ResultRewardExp 40"), "the result dialog");
		}, "S01_Stage");
	}

	/// <summary>
	/// With a second self-owned creature in the fight (the player's stuntman, as a stage trigger makes it), a kill's
	/// exp still reaches the player once: 20 a monster on the client before BattleEnd.
	/// </summary>
	[Fact]
	public void AKillsExpReachesThePlayerOnceBesideItsStuntman()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Assets.Script.Engine.Engine.Instance;
			StartTests.RunUntil(() => Commands.Tap("autoCombatButtonToggle"), "the stage");
			Assets.Script.Engine.Engine.CreateStuntmanCreature(engine.PlayerInfo, engine.Player.Position, UnityEngine.Quaternion.identity, true);
			Fight(() => engine.CombatRecorder.CatchMonsterCount > 0, "a kill");
			Assert.Equal(20 * engine.CombatRecorder.CatchMonsterCount, engine.MainPlayer.Stat.Exp.RawValue);
		}, "S01_Stage");
	}

	/// <summary>
	/// A stage's clock counts its time in a secure value left at its default (CombatTimer's elapsed ticks): its first count
	/// is no memory hack, and no abuse alarm goes to the server.
	/// </summary>
	[Fact]
	public void AStagesClockRaisesNoHackAlarm()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Start("Stage 1-1");
			UnityEngine.Host.RunFrames(60);
			lock (log)
				Assert.DoesNotContain(log, line => line.Contains("AbusingAlarm"));
		});
	}

	/// <summary>
	/// A stage's image cutscene broken while its asset still loads lets the player go again at its destroy time, as one
	/// broken while it plays does.
	/// </summary>
	[Fact]
	public void AnImageCutsceneBrokenWhileLoadingEndsAtItsDestroyTime()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			StartTests.RunUntil(() => Commands.Look().Contains("<normalAttackCombatButton>"), "the stage");
			Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Assets.Script.Engine.Engine.Instance;
			Assert.False(engine.UserControlHalt.Halt);
			ImageCutSceneEventReceiver cutscene = new UnityEngine.GameObject("cutscene").AddComponent<ImageCutSceneEventReceiver>();
			cutscene.m_asset = "Assets/UI/CutScene.prefab|ui/cutscene.ab";
			cutscene.m_destroyTime = 1f;
			cutscene.TriggerActivate(null, null, 0); // play
			cutscene.TriggerActivate(null, null, 2); // break, before a frame has loaded it
			Assert.True(engine.UserControlHalt.Halt);
			UnityEngine.Host.RunFrames(45);
			Assert.False(engine.UserControlHalt.Halt);
			Assert.False(engine.BattleHalt.Halt);
			UnityEngine.Object.DestroyImmediate(cutscene.gameObject);
		}, "S01_Stage");
	}

	// A fight's end within a minute of the game's clock.
	internal static void Fight(Func<bool> done, string what)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < 120, what + " within 60 s; the screen shows:\n" + Commands.Look());
			UnityEngine.Host.RunFrames(15);
		}
	}

	internal static void Start(string stage)
	{
		Assert.True(Commands.Tap("m_combatButton"));
		StartTests.RunUntil(() => Commands.Look().Contains(stage), "the world map");
		Assert.True(Commands.Tap("_WorldMapRenderer(Clone)@" + stage));
		StartTests.RunUntil(() => Commands.Look().Contains("<startButton>"), "the room dialog");
		Assert.True(Commands.Tap("startButton"));
		StartTests.RunUntil(() => Commands.Look().Contains("<normalAttackCombatButton>"), "the stage");
	}

	[Fact]
	public void TheTutorialStageClearedIsNotAskedAgainAtSelect()
	{
		Assert.Equal(-1, Request<SelectCreatureConfirmPacket>(m_game, new SelectCreatureRequestPacket(new ClassID(1))).TutorialSequence);
		BattleEndConfirmPacket end = Play(1001000, true, 30);
		Assert.True(end.IsSuccess && end.IsStageCleared);
		Assert.Equal(TutorialGuideTable.TutorialStageCleared, Request<SelectCreatureConfirmPacket>(m_game, new SelectCreatureRequestPacket(new ClassID(1))).TutorialSequence);
	}

	/// <summary>
	/// A spawn group's revision that caps the defence holds it at the cap only until the next group's
	/// revision: base defence and its other modifiers (an option's +20) come back then.
	/// </summary>
	[Fact]
	public void ADefenceCappedByOneSpawnGroupsRevisionComesBackAtTheNext()
	{
		string table = "Map_Seq,RecommendLevel,Recommend_Attack,Recommend_Defence,Level_Attack,Level_Defence,Min_Revision,Min_Revision2,Revision_Attack,Revision_Defence,Revision_Type,Limit_Defence\n"
			+ "7,1,0,0,0,0,0,0,0,0,All,50\n7,1,0,0,0,0,0,0,0,0,All,500\n";
		MapRevisionTable revision = new MapRevisionTable(new UnityEngine.TextAsset(table), 7);
		CreatureScript player = (CreatureScript)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CreatureScript));
		CreatureStat stat = new CreatureStat { m_defence = 100 };
		typeof(CreatureScript).GetField("m_stat", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(player, stat);
		stat.TotalDefence.AddIntAppend(20);

		revision.Adjust(player, 0);
		Assert.Equal(50, stat.FinalDefenceValue);
		revision.Adjust(player, 1);
		Assert.Equal(120, stat.FinalDefenceValue);
	}

	/// <summary>
	/// Of a monster group's two actions, each waiting on its own skill of the player, the skill of the first runs the
	/// first alone (its socket closes it); the second waits for its own skill.
	/// </summary>
	[Fact]
	public void AGroupActionRunsOnlyWhenItsOwnConditionIsMet()
	{
		Assets.Script.Common.IEngine engine = Assets.Script.Engine.Engine.Instance;
		// An action's socket reads only the engine's player.
		Assets.Script.Engine.Engine.Instance = (Assets.Script.Engine.Engine)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Assets.Script.Engine.Engine));
		UnityEngine.GameObject groupObject = new UnityEngine.GameObject("group");
		try
		{
			groupObject.SetActive(false);
			Assets.Script.GroupActionScript group = groupObject.AddComponent<Assets.Script.GroupActionScript>();
			group.m_groupActions = new Assets.Script.GroupAction[2];
			for (int i = 0; i < 2; i++)
			{
				group.m_groupActions[i] = new Assets.Script.GroupAction
				{
					m_condition = new Assets.Script.GroupActionCondition { m_conditionType = Assets.Script.ConditionType.PlayerSkill, m_playerSkill = i + 1 },
					m_groupEvents = new Assets.Script.GroupEvent[0],
					m_socketEvents = new[] { new EventReceiveSocket(new NetID(0)) },
				};
			}

			group.OnUseSkillPlayer(1);
			Assert.True(group.m_groupActions[0].Disabled);
			Assert.False(group.m_groupActions[1].Disabled);
			group.OnUseSkillPlayer(2);
			Assert.True(group.m_groupActions[1].Disabled);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(groupObject);
			Assets.Script.Engine.Engine.Instance = engine;
		}
	}
}
