using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Assets.Script.Common;
using ServerLibrary.Packets;
using GameHost;
using GameServerStandIn;
using Xunit;

/// <summary>
/// The start as the host plays it, on a copy of data/ pointed at the game-server stand-in on free
/// ports: the logo and patch check, the PC login, the start screen with the engine, the tables and
/// the server connector; a touch logs in and the new account is asked for its knightage name; with
/// it, character select creates and selects the first class, and the client's own handlers take the
/// new account's goods, tickets and starting items (stubs/GameServer/NewAccount.txt).
/// </summary>
[Collection("Engine")]
public class StartTests
{
	// A wait is bounded by the game's frames, not the wall clock, so that a busy machine's slower frames do not fail it:
	// 3,000 frames (100 s of game time; the longest wait, the abyss's three waves, takes about 1,100), the 2 ms slept
	// after each leaving the stand-in's answers at least 6 s.
	internal static void RunUntil(Func<bool> done, string what)
	{
		for (int frame = 0; done() == false; frame++)
		{
			Assert.True(frame < 3000, what + " within 3,000 frames; the screen shows:\n" + Commands.Look());
			UnityEngine.Host.Step(1f / 30f);
			Thread.Sleep(2);
		}
	}

	// The game keeps its data folder's file paths in statics (Config, LocalDataContainer), as of the one folder a device
	// has: every start in this process uses the same folder.
	static readonly string Folder = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

	static string CopyData(int loginPort)
	{
		string from = StartUp.FindData();
		string to = Folder;
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string config = Path.Combine(to, "Config.dat");
		File.WriteAllText(config, File.ReadAllText(config).Replace("LoginServerPort=10000", "LoginServerPort=" + loginPort));
		return to;
	}

	/// <summary>
	/// The README's start to the camp: login, knightage name, a character made and selected (with the new account's
	/// goods), the tutorial skipped, the camp's arrival dialogs closed and a move made; then inCamp runs in the camp with the
	/// game's errors logged so far and the stand-in's log. Given a scene, the offline start at that scene instead: inCamp
	/// runs once it is asked to load.
	/// </summary>
	internal static void ToTheCamp(Action<List<string>, List<string>> inCamp, string offlineScene = null)
	{
		List<string> log = new List<string>();
		List<string> errors = new List<string>();
		GameServer server = new GameServer(0);
		server.OnLog += line => { lock (log) log.Add(line); };
		server.Start();
		string data = CopyData(server.LoginPort);
		var sink = UnityEngine.Debug.Sink;
		UnityEngine.Debug.Sink = (type, text) =>
		{
			if (type == UnityEngine.LogType.Exception || type == UnityEngine.LogType.Error)
				lock (errors) errors.Add(text);
		};
		try
		{
			// Other tests leave an engine of their own behind; the start creates its engine only when none exists.
			Assets.Script.Engine.Engine.Instance = null;
			if (offlineScene != null)
			{
				OfflineStart.Begin(data, offlineScene);
				inCamp(errors, log);
				return;
			}
			StartUp.Begin(data, data);
			// The logo plays for a while, then the patch check finds nothing and the login asks for a name.
			UnityEngine.Host.RunFrames(90);
			RunUntil(() => Commands.Look().Contains("[m_pcVersionLoginID: ]"), "the PC login");
			Assert.True(Commands.Type("m_pcVersionLoginID", "tester"));
			Assert.True(Commands.Tap("m_pcVersionLoginButton"));
			RunUntil(() => Commands.Look().Contains("<m_touchScreen>"), "the start screen");

			Assert.NotNull(Assets.Script.Engine.Engine.Instance);
			Assert.Equal(1, LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_CharacterSelect_Button).Value);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<ServerConnectorScript>());

			Assert.True(Commands.Tap("m_touchScreen"));
			RunUntil(() => Commands.Look().Contains("[m_inputLabel: ]"), "the knightage dialog");
			lock (log)
			{
				Assert.Contains("[login] LoginRequest -> LoginConfirm", log);
			}

			Assert.True(Commands.Type("m_inputLabel", "Knights"));
			RunUntil(() => { lock (log) return log.Contains("[login] NewUserNameCheckRequest -> NewUserNameCheckConfirm"); }, "the name check");
			// The dialog enables its confirm once its own copy of the answer is read (the stand-in's log line may come first).
			RunUntil(() => Commands.Look().Contains("<m_confirmButton> Create" + Environment.NewLine), "the name check's answer");
			Assert.True(Commands.Tap("m_confirmButton"));
			RunUntil(() => Commands.Look().Contains("<_startButton>"), "character select");
			Assert.True(Commands.Tap("_startButton"));
			RunUntil(() => Commands.Look().Contains("<m_confirmButton>"), "the name dialog");
			Assert.True(Commands.Tap("m_confirmButton"));
			RunUntil(() => { lock (log) return log.Contains("[game] CreateCreatureRequest -> CreateCreatureConfirm"); }, "the created character");
			UnityEngine.Host.RunFrames(90);
			Assert.True(Commands.Tap("_startButton"));
			Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Assets.Script.Engine.Engine.Instance;
			RunUntil(() => engine.InventoryManager.ItemCountInBag > 0, "the selected character's items");

			Assert.Equal(10000, engine.InventoryManager.CurrentGold.m_value);
			Assert.Equal(30, engine.TicketManager.GetUserTicketCount(UserTicketType.PVE));
			Assert.Equal(30, engine.TicketManager.GetTicketCount(TicketType.PVE));
			Assert.Equal(5, engine.TicketManager.GetTicketCount(TicketType.COOP));
			InventoryItem[] items = engine.InventoryManager.ExtractItems(ItemType.All);
			Assert.Equal(new[] { 10001, 20001 }, Array.ConvertAll(items, i => i.ItemTableID.RawValue));
			Assert.Equal(10, engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(30001)).Count);
			RunUntil(() => Commands.Look().Contains("<CancelButton>"), "the tutorial question");
			Assert.True(Commands.Tap("CancelButton"));
			RunUntil(() => Commands.Look().Contains("<m_attendButton>"), "the camp's HUD");
			// The arrival dialogs one after the other: the new-user event's attendance, the day's attendance (its reward,
			// then it closes), the event missions. Each tap waits a second: the day's reward shows 0.5 s after the first
			// tap, and AttendDialog takes no tap before (15 frames were that 0.5 s to a rounding of the engine's clock).
			foreach (string dialog in new[] { "AttendNewUserEventDialog", "AttendDialog", "AttendDialog", "m_exitButton" })
			{
				RunUntil(() => Commands.Look().Contains("<" + dialog + ">"), dialog);
				Assert.True(Commands.Tap(dialog));
				UnityEngine.Host.RunFrames(30);
			}
			// The right menu stays hidden, its buttons off, until the player has moved and stopped.
			HUDScene hud = Assets.Script.Engine.Engine.Instance.UIContainer.HudScene;
			UnityEngine.Host.RunFrames(30);
			Assert.False(hud.IsPossibleButtonEvent);
			Commands.Run("move 100 0 0.5");
			RunUntil(() => hud.IsPossibleButtonEvent, "the HUD's buttons after a move");
			inCamp(errors, log);
		}
		finally
		{
			UnityEngine.Debug.Sink = sink;
			// The scene's scripts leave the static events they joined (the HUD's mission listeners) as a scene change does.
			foreach (UnityEngine.GameObject go in UnityEngine.Host.AllObjects().ToArray())
				UnityEngine.Object.Destroy(go);
			UnityEngine.Host.Step(1f / 30f);
			// The time-limit missions the camp synced outlive it, as the client keeps them: none is left to the next test
			// (their clean-up reads the player, which a start stopped before character select never had).
			if (Assets.Script.Engine.Engine.Instance != null && Assets.Script.Engine.Engine.Instance.PlayerInfo != null)
				MissionTable.DeleteSyncData(Array.ConvertAll(MissionTable.GetMissionTimeLimitInfos(), info => new MissionInfoKey
				{ MissionType = MissionType.MISSION_TYPE_TIME_LIMIT, ID = new MissionTableID(info.ID) }));
			// The tables, the engine and the bundles go as the game lets them go before a patch (BootingScript.Cleanup):
			// the next start loads them anew, as after a restart.
			Assets.Script.EngineInitializerScript.ClearAll();
			if (Assets.Script.Engine.Engine.Instance != null)
				Assets.Script.Engine.Engine.Instance.Destroy();
			Assets.Script.Engine.Engine.Instance = null;
			AssetBundleUtil.FlushAssetsHeap();
			AssetBundleManager.ClearCore();
			server.Stop();
			Directory.Delete(data, true);
		}
	}

	/// <summary>
	/// The start takes the new account's goods; in the camp, after the arrival dialogs and a move, a HUD button opens its
	/// dialog from its UI bundle through the UI container, and the game's log has no error.
	/// </summary>
	[Fact]
	public void StartTakesTheNewGoodsAndReachesTheCampWhereAHudButtonOpensItsBundleDialog()
	{
		ToTheCamp((errors, log) =>
		{
			Assert.True(Commands.Tap("m_attendButton"));
			RunUntil(() => UnityEngine.Object.FindObjectOfType<AttendDialog>() != null, "the attendance dialog");
			Assert.True(Assets.Script.Engine.Engine.Instance.UIContainer.GetComponentInChildren<UIBundleComponent>()
				.GetCashedDialog(UIBundleType.AttendDialog, out AttendDialog dialog));
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}

	/// <summary>
	/// The booting screen's event pop-up tells its caller when the web view is tapped and when it closes.
	/// </summary>
	[Fact]
	public void TheBootingEventPopUpCallsItsCallerBackOnTheWebViewAndOnClose()
	{
		ToTheCamp((errors, log) =>
		{
			UnityEngine.Host.RunFrames(1);
			int webViews = 0;
			bool? closed = null;
			UnityEngine.Object.FindObjectOfType<BootingSceneUI>().CreateEventPopUp(() => webViews++, dontShow => closed = dontShow);
			Assert.True(Commands.Tap("m_webViewButton"));
			Assert.True(Commands.Tap("m_closeButton"));
			// It fades out, then reports the toggle (off).
			UnityEngine.Host.RunFrames(30);
			Assert.Equal(1, webViews);
			Assert.False(closed);
		}, "SceneBooting");
	}
}
