using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using Xunit;

/// <summary>
/// Growth and standing as the client asks the game-server stand-in for it over its own
/// ClientNetwork (a character of class 0 logged in and selected) and applies the confirms
/// with its own managers, on data/'s tables.
/// </summary>
[Collection("Engine")]
public class GrowthTests : IDisposable
{
	readonly GameServer m_server = new GameServer(0);
	ClientNetwork m_game;
	Gem m_gem;

	public GrowthTests()
	{
		m_server.OnLog += line => { };
		m_server.Start();
		Engine.Instance = new Engine(null);
		SkillGrownTable.Clear();
		SkillGrownLockTable.Clear();
		LoadTable("SkillGrownTable", SkillGrownTable.Load);
		LoadTable("SkillGrownLockTable", SkillGrownLockTable.Load);
	}

	public void Dispose()
	{
		if (m_game != null) m_game.Close();
		m_server.Stop();
	}

	static void LoadTable(string name, Action<Stream> load)
	{
		using (Stream stream = File.OpenRead(Path.Combine(DataTables.DataFolder, "AssetBundles", "asset", "table.ab", name + ".csv")))
		{
			load(stream);
		}
	}

	static ClientNetwork Connect(ushort port)
	{
		ClientNetwork network = new ClientNetwork(new PacketPopLocker());
		network.Connect(GameServer.Address, port);
		Stopwatch watch = Stopwatch.StartNew();
		while ((network.Alive && network.Cipher.IsReady()) == false)
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no cipher within 5 s");
			Thread.Sleep(10);
		}
		return network;
	}

	static T Request<T>(ClientNetwork network, IPacket request) where T : class, IPacket
	{
		IReserveHandle handle = network.SendAndReserveReceive<T>(request);
		Stopwatch watch = Stopwatch.StartNew();
		while (handle.Packet == null)
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no answer to " + request.ID + " within 5 s");
			Thread.Sleep(10);
		}
		return Assert.IsType<T>(handle.Packet);
	}

	T Ask<T>(IPacket request) where T : class, IPacket
	{
		return Request<T>(m_game, request);
	}

	/// <summary>
	/// Logs a new account in, creates its class 0 character and selects it; the authorize
	/// confirm's creature is the character as the client builds it.
	/// </summary>
	CreatureInfo LogIn(out SelectCreatureConfirmPacket selected)
	{
		ClientNetwork login = Connect(m_server.LoginPort);
		AccountInfo account = new AccountInfo { PlatformID = ServerLibrary.Packets.PlatformID.PC };
		LoginConfirmPacket confirm = Request<LoginConfirmPacket>(login, new LoginRequestPacket("Knights", "pc-" + Guid.NewGuid().ToString("N"), account, new ServerLibrary.Packets.Version(1)));
		login.Close();
		m_game = Connect(confirm.GameServerPort);
		m_gem = Ask<AuthorizeConfirmPacket>(new AuthorizeRequestPacket { UserID = confirm.UserID, InstanceKey = confirm.InstantKey, XignCodeCookie = string.Empty }).Gem;
		CreatureInfo creature = Ask<CreateCreatureConfirmPacket>(new CreateCreatureRequestPacket { ClassID = new ClassID(0), CreatureName = "Ann" + confirm.UserID }).CreatureInfo;
		selected = Ask<SelectCreatureConfirmPacket>(new SelectCreatureRequestPacket(new ClassID(0)));
		Engine.Instance.SkillGrownLockManager.Init(selected.SkillGrownLockIDs);
		return creature;
	}

	[Fact]
	public void SkillPointsBoughtWithGemsLearnASkillItsNextRankAfterItAndAResetGivesThemBack()
	{
		SelectCreatureConfirmPacket selected;
		CreatureInfo creature = LogIn(out selected);
		SkillGrownManager skills = new SkillGrownManager(null, null, creature);
		IGrown strike = skills.GetGrown(new SkillGrownID(1001));
		IGrown strikeRank2 = skills.GetGrown(new SkillGrownID(1002));
		Assert.Equal(GrownQueryFlag.NotEnoughSp, strike.MasterQuery(creature.Level, selected.SP));

		// With no SP the server refuses too; bought SP past the limit is refused.
		Assert.NotEqual(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strike.Info.ID }).Result);
		int max = DataTables.Formula("Max_Purchase_SkillPoint");
		Assert.False(Ask<SkillPointPurchaseConfirmPacket>(new SkillPointPurchaseRequestPacket { SkillPoint = max + 1 }).IsSuccess);
		SkillPointPurchaseConfirmPacket bought = Ask<SkillPointPurchaseConfirmPacket>(new SkillPointPurchaseRequestPacket { SkillPoint = 2 });
		Assert.True(bought.IsSuccess);
		Assert.Equal(2, bought.RemainSP);
		Assert.Equal(m_gem.RawValue - 2 * DataTables.Formula("SkillPoint_Purchase_Gem"), bought.Gem.RawValue);

		// The second rank waits for the first.
		Assert.NotEqual(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strikeRank2.Info.ID }).Result);
		SkillGrownConfirmPacket learned = Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strike.Info.ID });
		Assert.Equal(SkillGrownResult.Success, learned.Result);
		skills.GetGrown(learned.SkillGrownTableID).SetMastered(true);
		Assert.Equal((GrownQueryFlag)0, strikeRank2.MasterQuery(creature.Level, learned.RemainSP));
		Assert.Equal(SkillGrownResult.Success, Ask<SkillGrownConfirmPacket>(new SkillGrownRequestPacket { SkillGrownTableID = strikeRank2.Info.ID }).Result);

		SkillInitConfirmPacket reset = Ask<SkillInitConfirmPacket>(new SkillInitRequestPacket { SkillInitType = SkillInitType.Tab, TabIndices = new byte[] { 1 } });
		Assert.True(reset.IsSuccess);
		Assert.Equal(2, reset.RemainSP);
		skills.ResetMasteredTabGroup(reset.TabIndices);
		Assert.Equal(0, skills.TotalUseSPCount);
	}
}
