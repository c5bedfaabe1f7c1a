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
	readonly StandInSession m_session = new StandInSession();
	readonly ClientNetwork m_game;
	readonly InventoryManager m_inventory;

	public ItemTests()
	{
		LoadTable("FormulaTable", FormulaTable.Clear, FormulaTable.Load);
		LoadTable("ItemTable", ItemTable.Clear, ItemTable.Load);
		LoadTable("StackItemTable", StackItemTable.Clear, StackItemTable.Load);
		m_game = m_session.Enter("item-tester");

		Engine engine = new Engine(null);
		Engine.Instance = engine;
		engine.UIRoot = new GameObject("UI Root");
		engine.Network = m_game;
		m_inventory = engine.InventoryManager;
		m_inventory.CurrentGold = m_session.Authorized.Gold;
		m_inventory.CurrentGem = m_session.Authorized.Gem;
	}

	/// <summary>
	/// Selects the (class 1) character again, which now holds the given stack items besides its
	/// starting ones (as the shop or a stage would give them), and fills the inventory from the
	/// confirm as Engine.OnSelectCreatureReceived does.
	/// </summary>
	void Select(params StackInventoryItem[] given)
	{
		List<Account> accounts = (List<Account>)typeof(GameServer).GetField("m_accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_session.Server);
		accounts[0].GetInventory(1).StackItems.AddRange(given);
		SelectCreatureConfirmPacket selected = m_session.Request<SelectCreatureConfirmPacket>(m_game, new SelectCreatureRequestPacket { ClassID = new ClassID(1) });
		m_inventory.AddOrAppendItem(selected.InventoryItems, false, true, false);
		m_inventory.AddStackItem(selected.StackInventoryItems);
		m_inventory.InventoryExpansionCount = selected.ExpansionCount;
	}

	public void Dispose()
	{
		m_session.Dispose();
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

	InventoryItem BagItem(int itemTableID)
	{
		return m_inventory.GetBagItem(new ItemTableID(itemTableID));
	}

	[Fact]
	public void ItemsAreSoldLockedAndTheBagExpandedForGemsUntilTheyRunShort()
	{
		Select();
		InventoryItem weapon = BagItem(10002);
		InventoryItem armour = BagItem(20002);
		long gold = m_inventory.CurrentGold.m_value;

		m_inventory.ReqLockItem(armour, true);
		WaitFor(() => armour.ItemLock, true);

		m_inventory.ReqSellItems(new[] { armour.ID, weapon.ID });
		m_inventory.ReqSellItems(new[] { weapon.ID });
		WaitFor(() => BagItem(10002) == null, true);
		Assert.Equal(gold + 10, m_inventory.CurrentGold.m_value);
		Assert.Same(armour, BagItem(20002));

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
		InventoryItem weapon = BagItem(10002);

		// A D-grade item has one socket (ItemGradeTable).
		m_inventory.ReqInstallSocket(1, weapon.ID, rune);
		m_inventory.ReqInstallSocket(0, weapon.ID, rune);
		WaitFor(() => BagItem(10002).SocketInfos[0] == rune, true);
		Assert.Single(BagItem(10002).SocketInfos);
		Assert.Equal(1, m_inventory.GetStackInventoryItem(rune).Count);
	}
}

/// <summary>
/// The item jobs from the start to the camp, as the host's Commands tap them.
/// </summary>
[Collection("Engine")]
public class ItemCampTests
{
	/// <summary>
	/// In the camp as the README taps it: the storage (menu bar) takes the bag's first item and two
	/// of the potions (StorageDialog sends PUT, which the client's manager moves on); crafting makes
	/// a rune from two potions for gold, also when opened again while open.
	/// </summary>
	[Fact]
	public void TheStorageTakesAnItemAndPotionsAndCraftingMakesARuneAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@Storage"));
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the storage dialog");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Look().Contains("<m_moveButton>"), "the item's move dialog");
			Assert.True(Commands.Tap("m_moveButton"));
			StartTests.RunUntil(() => engine.StorageManager.GetTotalCount == 1, "the item in storage");
			Assert.Null(engine.InventoryManager.GetBagItem(new ItemTableID(10001)));

			StackItemTableID potion = new StackItemTableID(30001);
			Assert.True(Commands.Tap("m_mainSortButtons3"));
			StartTests.RunUntil(() => Commands.Tap("item0@StarterPotion"), "the potions");
			StartTests.RunUntil(() => Commands.Tap("m_moveButton"), "the potions' move dialog");
			StartTests.RunUntil(() => Commands.Tap("m_plusButton"), "the count dialog");
			Assert.True(Commands.Tap("m_confirmButton"));
			StartTests.RunUntil(() => engine.StorageManager.GetStackInventoryItem(potion) != null, "the potions in storage");
			Assert.Equal(2, engine.StorageManager.GetStackInventoryItem(potion).Count);
			Assert.Equal(8, engine.InventoryManager.GetStackInventoryItem(potion).Count);

			// Opened again from the menu bar while open (SetData on the open dialog), it keeps its tabs.
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Look().Contains("<Renderer1>"), "the recipes");
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer1"), "the rune's recipe");
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(31001)) != null, "the rune");
			Assert.Equal(6, engine.InventoryManager.GetStackInventoryItem(potion).Count);
			Assert.Equal(10000 - 200, engine.InventoryManager.CurrentGold.m_value);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// The magic change of a crafted guardian weapon (its information's magic change button, MagicChangeDialog): a
	/// guardian group material draws its set again (Guardian_Group), a choice material takes the set chosen in
	/// SelectOptionDialog (Guardian_Choice: Protection); with no material left its button stays off.
	/// </summary>
	[Fact]
	public void AGuardianWeaponsMagicChangesForItsMaterialsAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			InventoryManager inventory = Engine.Instance.InventoryManager;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			foreach (string recipe in new[] { "Renderer20", "Renderer21", "Renderer22" })
				StartTests.RunUntil(() => Commands.Tap(recipe) && Commands.Tap("m_makingButton"), recipe);
			StartTests.RunUntil(() => inventory.GetStackInventoryItem(new StackItemTableID(32021)) != null, "the materials");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Tap("item0@GuardianWeapon"), "the bag");
			StartTests.RunUntil(() => Commands.Tap("m_magicChagneButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Tap("MaterialItemRenderer000"), "the magic change dialog");
			Assert.True(Commands.Tap("magicChangeButton"));
			StartTests.RunUntil(() => inventory.GetStackInventoryItem(new StackItemTableID(32020)) == null, "the group material spent");
			StartTests.RunUntil(() => Commands.Tap("MaterialItemRenderer001") && Commands.Tap("magicChangeButton"), "the choice material");
			StartTests.RunUntil(() => Commands.Tap("Renderer1/m_selectButton"), "the set choice");
			Assert.True(Commands.Tap("m_confirmButton"));
			StartTests.RunUntil(() => inventory.GetStackInventoryItem(new StackItemTableID(32021)) == null, "the choice material spent");
			StartTests.RunUntil(() => Commands.Look().Contains("<magicChangeButton> (disabled)"), "the refreshed dialog");
			Assert.Equal(2, inventory.GetBagItem(new ItemTableID(18002)).DynamicOptionGroupID);
			Assert.Equal(10000 - 300, inventory.CurrentGold.m_value);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// A crafted rune goes into the bag's weapon from the rune dialog (its list, a free socket, the notice:
	/// SocketItemAppend) and comes out for gold (SocketItemRemove); the inventory opens with no error logged (its
	/// stat panel's mockup creature); the rune dialog's and the information's exits close them.
	/// </summary>
	[Fact]
	public void ACraftedRuneGoesIntoTheWeaponsSocketAndOutAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			StackItemTableID rune = new StackItemTableID(31001);
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer1"), "the rune's recipe");
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(rune) != null, "the rune");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_runeEquipButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Tap("MaterialItemRenderer000"), "the rune dialog");
			StartTests.RunUntil(() => Commands.Tap("m_uiButton"), "the free socket");
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the install notice");
			InventoryItem weapon = engine.InventoryManager.GetBagItem(new ItemTableID(10001));
			StartTests.RunUntil(() => engine.InventoryManager.GetBagItem(weapon.ID).SocketInfos[0] == rune, "the rune in the socket");
			Assert.Null(engine.InventoryManager.GetStackInventoryItem(rune));
			Assert.True(Commands.Tap("m_removeButtons0"));
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the removal's cost");
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(rune) != null, "the rune back");
			Assert.Equal(StackItemTableID.Invalid, engine.InventoryManager.GetBagItem(weapon.ID).SocketInfos[0]);
			// The rune dialog's exit, then the information's under it, close both.
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<ItemSocketDialog>() == null, "the rune dialog closed");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<ItemInformationDialog>() == null, "the information closed");
			// Worn, its information is the equipped layout: no sell (InventoryWindow gives that one no sell callback).
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_equipButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Look().Contains("EquipmetSlotA") && Commands.Tap("item0"), "the weapon worn");
			StartTests.RunUntil(() => Commands.Look().Contains("CurrentEquipedItem"), "the worn weapon's information");
			Assert.DoesNotContain("<m_sellButton>", Commands.Look());
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// The rune's removal cancelled at its cost leaves the bag free: the weapon is worn after it (ItemEquip).
	/// </summary>
	[Fact]
	public void ARuneRemovalCancelledAtItsCostLeavesTheWeaponFreeToWear()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			StackItemTableID rune = new StackItemTableID(31001);
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer1"), "the rune's recipe");
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => Engine.Instance.InventoryManager.GetStackInventoryItem(rune) != null, "the rune");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_runeEquipButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Tap("MaterialItemRenderer000"), "the rune dialog");
			StartTests.RunUntil(() => Commands.Tap("m_uiButton"), "the free socket");
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the install notice");
			StartTests.RunUntil(() => Engine.Instance.InventoryManager.GetStackInventoryItem(rune) == null, "the rune in the socket");
			Assert.True(Commands.Tap("m_removeButtons0"));
			StartTests.RunUntil(() => Commands.Tap("CancelButton"), "the removal's cost");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<ItemSocketDialog>() == null, "the rune dialog closed");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<ItemInformationDialog>() == null, "the information closed");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_equipButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Look().Contains("EquipmetSlotA"), "the weapon worn");
		});
	}
	/// <summary>
	/// The weapon's upgrade (its information's upgrade button): off without materials; two crafted upgrade materials
	/// (50 exp each, StackItemTable) fill the D grade's 100 and it becomes its Upgrade_ItemID item for their gold (ItemUpgrade).
	/// </summary>
	[Fact]
	public void TwoUpgradeMaterialsMakeTheWeaponItsNextGradeAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer14"), "the upgrade material's recipe");
			Assert.True(Commands.Tap("m_plusButton"));
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(32004)) != null, "the materials");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_itemUpgradeButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Look().Contains("<m_upgradeButton> 0 (disabled)"), "the upgrade dialog");
			ItemID weapon = engine.InventoryManager.GetBagItem(new ItemTableID(10001)).ID;
			Assert.True(Commands.Tap("MaterialItemRenderer000"));
			Assert.True(Commands.Tap("MaterialItemRenderer000"));
			Assert.True(Commands.Tap("m_upgradeButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetBagItem(weapon).ItemTableID == new ItemTableID(11001), "the next grade");
			Assert.Null(engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(32004)));
			Assert.Equal(10000 - 200 - 200, engine.InventoryManager.CurrentGold.m_value);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// The weapon's value change (its information's value change button) paid in gems: the confirm notice, then its
	/// value is drawn again within ItemTable's MinValue..MaxValue for ItemGradeTable's Need_ValueChangeGem (ItemValueChange).
	/// </summary>
	[Fact]
	public void TheWeaponsValueIsDrawnAgainForGemsAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			Assert.True(Commands.Tap("item0"));
			StartTests.RunUntil(() => Commands.Tap("m_valueChangeButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Tap("m_confirmUseGemButton"), "the value change dialog");
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the gem notice");
			StartTests.RunUntil(() => engine.InventoryManager.CurrentGem.m_value == 100 - 10, "the gems paid");
			Assert.InRange(engine.InventoryManager.GetBagItem(new ItemTableID(10001)).Value, 10, 12);
			lock (log)
				Assert.Contains("[game] ItemValueChangeRequest -> ItemValueChangeConfirm", log);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// A rune's compose (its information's rune change button, StackItemChangeDialog): two crafted runes, the second
	/// chosen as material, become the rune its GachaID draws for its ChangeGold (RuneChange).
	/// </summary>
	[Fact]
	public void TwoCraftedRunesComposeIntoTheDrawnRuneAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer1"), "the rune's recipe");
			Assert.True(Commands.Tap("m_plusButton"));
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(31001)) != null, "the runes");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			StartTests.RunUntil(() => Commands.Tap("tabbuttonPrefab(Clone)@Material") && Commands.Tap("item0@AttackRune"), "the runes in the bag");
			StartTests.RunUntil(() => Commands.Tap("m_runeChangeButton"), "the rune's information");
			StartTests.RunUntil(() => Commands.Look().Contains("<m_changeButton> (disabled)"), "the compose dialog");
			Assert.True(Commands.Tap("MaterialItemRenderer000"));
			Assert.True(Commands.Tap("m_changeButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(31002)) != null, "the drawn rune");
			Assert.Null(engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(31001)));
			Assert.Equal(10000 - 400 - 100, engine.InventoryManager.CurrentGold.m_value);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// A crafted iron weapon comes with dynamic options (OptionDescriptionTable's row of its type, grade and region); its
	/// option change (ExistingOptionChagneDialog) draws the chosen options again for a crafted OptionSelectMaterial, and
	/// the group and options for Need_GroupOptionChangeGem (20) until the gems run short, when nothing is sent.
	/// </summary>
	[Fact]
	public void ACraftedWeaponsOptionsChangeForAMaterialAndGemsAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer0"), "the stone's recipe");
			Assert.True(Commands.Tap("m_plusButton") && Commands.Tap("m_plusButton") && Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(32001)) != null, "the stones");
			Assert.True(Commands.Tap("Renderer2") && Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetBagItem(new ItemTableID(11001)) != null, "the iron weapon");
			Assert.True(Commands.Tap("Renderer15@MakeOptionSelectMaterial") && Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(32008)) != null, "the option material");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Tap("item0@IronWeapon"), "the bag");
			StartTests.RunUntil(() => Commands.Tap("m_optionChangeButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Tap("MaterialItemRenderer000"), "the option change dialog");
			Assert.True(Commands.Tap("m_selectChangeConfirmButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetStackInventoryItem(new StackItemTableID(32008)) == null, "the material spent");
			for (int i = 0; i < 6; ++i)
			{
				StartTests.RunUntil(() => Commands.Tap("m_groupChangeUseGemConfirmButton"), "the group change");
				StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the gem notice");
				StartTests.RunUntil(() => engine.InventoryManager.CurrentGem.m_value == System.Math.Max(0, 100 - 20 * (i + 1)), "the gems paid");
			}
			Assert.Equal(2, engine.InventoryManager.GetBagItem(new ItemTableID(11001)).DynamicOptions.Length);
			lock (log)
				Assert.Equal(6, log.FindAll(line => line.Contains("ItemOptionChangeRequest -> ItemOptionChangeConfirm")).Count);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}

