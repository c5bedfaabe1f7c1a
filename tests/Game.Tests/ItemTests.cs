using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using GameHost;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The item jobs as the client's own InventoryManager and StorageManager send them through
/// ClientNetwork to the game-server stand-in: a new account logs in, creates and selects a
/// character (its starting weapon, armour and potions). The client's item tables are data/'s.
/// </summary>
[Collection("Engine")]
public class ItemTests : IDisposable
{
	readonly GameServer m_server = new GameServer(0);
	readonly ClientNetwork m_login;
	readonly ClientNetwork m_game;
	readonly InventoryManager m_inventory;

	public ItemTests()
	{
		LoadTable("FormulaTable", FormulaTable.Clear, FormulaTable.Load);
		LoadTable("ItemTable", ItemTable.Clear, ItemTable.Load);
		LoadTable("StackItemTable", StackItemTable.Clear, StackItemTable.Load);
		m_server.Start();
		m_login = Connect(m_server.LoginPort);
		LoginConfirmPacket login = Request<LoginConfirmPacket>(m_login, new LoginRequestPacket("Knights", "item-tester", new AccountInfo { PlatformID = ServerLibrary.Packets.PlatformID.PC }, new ServerLibrary.Packets.Version(1)));
		m_game = Connect(login.GameServerPort);
		AuthorizeConfirmPacket authorized = Request<AuthorizeConfirmPacket>(m_game, new AuthorizeRequestPacket { UserID = login.UserID, InstanceKey = login.InstantKey, XignCodeCookie = string.Empty });
		Request<CreateCreatureConfirmPacket>(m_game, new CreateCreatureRequestPacket { ClassID = new ClassID(0), CreatureName = "Knight1" });

		Engine engine = new Engine(null);
		Engine.Instance = engine;
		engine.UIRoot = new GameObject("UI Root");
		engine.Network = m_game;
		m_inventory = engine.InventoryManager;
		m_inventory.CurrentGold = authorized.Gold;
		m_inventory.CurrentGem = authorized.Gem;
	}

	/// <summary>
	/// Selects the character, which holds the given stack items besides its starting ones (as
	/// the shop or a stage would give them), and fills the inventory from the confirm as
	/// Engine.OnSelectCreatureReceived does.
	/// </summary>
	void Select(params StackInventoryItem[] given)
	{
		List<Account> accounts = (List<Account>)typeof(GameServer).GetField("m_accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_server);
		accounts[0].GetInventory(0).StackItems.AddRange(given);
		SelectCreatureConfirmPacket selected = Request<SelectCreatureConfirmPacket>(m_game, new SelectCreatureRequestPacket { ClassID = new ClassID(0) });
		m_inventory.AddOrAppendItem(selected.InventoryItems, false, true, false);
		m_inventory.AddStackItem(selected.StackInventoryItems);
		m_inventory.InventoryExpansionCount = selected.ExpansionCount;
	}

	public void Dispose()
	{
		m_login.Close();
		m_game.Close();
		m_server.Stop();
		// The start loads data/'s tables again and takes no row twice.
		FormulaTable.Clear();
		ItemTable.Clear();
		StackItemTable.Clear();
	}

	static void LoadTable(string name, Action clear, Action<Stream> load)
	{
		clear();
		using (Stream stream = File.OpenRead(Path.Combine(StartUp.FindData(), "AssetBundles", "asset", "table.ab", name + ".csv")))
		{
			load(stream);
		}
	}

	static void WaitFor(Func<bool> done, bool runFrames = false)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (done() == false)
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no answer within 5 s");
			if (runFrames) UnityEngine.Host.Step(1f / 30f);
			Thread.Sleep(5);
		}
	}

	static ClientNetwork Connect(ushort port)
	{
		ClientNetwork network = new ClientNetwork(new PacketPopLocker());
		network.Connect(GameServer.Address, port);
		WaitFor(() => network.Alive && network.Cipher.IsReady());
		return network;
	}

	static TConfirm Request<TConfirm>(ClientNetwork network, IPacket request) where TConfirm : class, IPacket
	{
		IReserveHandle handle = network.SendAndReserveReceive<TConfirm>(request);
		WaitFor(() => handle.Packet != null);
		return Assert.IsType<TConfirm>(handle.Packet);
	}

	InventoryItem BagItem(int itemTableID)
	{
		return m_inventory.GetBagItem(new ItemTableID(itemTableID));
	}

	[Fact]
	public void ItemsAreSoldLockedAndTheBagExpandedForGemsUntilTheyRunShort()
	{
		Select();
		InventoryItem weapon = BagItem(10001);
		InventoryItem armour = BagItem(20001);
		long gold = m_inventory.CurrentGold.m_value;

		m_inventory.ReqLockItem(armour, true);
		WaitFor(() => armour.ItemLock, true);

		m_inventory.ReqSellItems(new[] { armour.ID, weapon.ID });
		m_inventory.ReqSellItems(new[] { weapon.ID });
		WaitFor(() => BagItem(10001) == null, true);
		Assert.Equal(gold + 10, m_inventory.CurrentGold.m_value);
		Assert.Same(armour, BagItem(20001));

		StackInventoryItem potions = m_inventory.GetStackInventoryItem(new StackItemTableID(30001));
		m_inventory.ReqSellStackItem(potions, 4);
		WaitFor(() => m_inventory.CurrentGold.m_value == gold + 50, true);
		Assert.Equal(6, m_inventory.GetStackInventoryItem(new StackItemTableID(30001)).Count);

		m_inventory.ReqExntentInventorySize(ExpansionType.EXPANSION_TYPE_ITEM);
		WaitFor(() => m_inventory.InventoryExpansionCount == 1, true);
		Assert.Equal(50, m_inventory.CurrentGem.m_value);
	}

	[Fact]
	public void ARuneGoesIntoAnEmptySocketOfItsGradeOnly()
	{
		StackItemTableID rune = new StackItemTableID(31001);
		Select(new StackInventoryItem(rune, 2, 0));
		InventoryItem weapon = BagItem(10001);

		// A D-grade item has one socket (ItemGradeTable).
		m_inventory.ReqInstallSocket(1, weapon.ID, rune);
		m_inventory.ReqInstallSocket(0, weapon.ID, rune);
		WaitFor(() => BagItem(10001).SocketInfos.Length == 1, true);
		Assert.Equal(rune, BagItem(10001).SocketInfos[0]);
		Assert.Equal(1, m_inventory.GetStackInventoryItem(rune).Count);
	}
}
