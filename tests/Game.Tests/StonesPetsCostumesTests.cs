using System.Collections.Generic;
using System.Reflection;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Elemental;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.KingdomStone;
using Xunit;

/// <summary>
/// The kingdom stone, sealed book, elemental, pet and costume jobs against the game-server stand-in,
/// sent through the client's ClientNetwork as their dialogs send them.
/// </summary>
[Collection("Engine")]
public class StonesPetsCostumesTests
{
	static Account FirstAccount(StandInSession session)
	{
		return ((List<Account>)typeof(GameServer).GetField("m_accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session.Server))[0];
	}

	/// <summary>
	/// KingdomStoneCreateDialog's requests: the iron set's five pieces (as crafting makes them) become
	/// the stone at level 1; four are refused; a kingdom material adds its exp and goes.
	/// </summary>
	[Fact]
	public void TheIronSetBecomesTheKingdomStoneAndAMaterialRaisesIt()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("stone-tester");
			CreatureInventory inventory = FirstAccount(session).GetInventory(1);
			List<ItemID> set = new List<ItemID>();
			for (int id = 15001; id <= 15005; ++id)
			{
				InventoryItem piece = Account.NewItem(new ItemTableID(id));
				inventory.Items.Add(piece);
				set.Add(piece.ID);
			}
			inventory.StackItems.Add(new StackInventoryItem(new StackItemTableID(33001), 2, 0));

			KingdomStoneConversionRequestPacket four = new KingdomStoneConversionRequestPacket(1) { ItemIDs = set.GetRange(0, 4).ToArray() };
			Assert.False(session.Request<KingdomStoneConversionConfirmPacket>(game, four).IsSuccess);
			KingdomStoneConversionConfirmPacket made = session.Request<KingdomStoneConversionConfirmPacket>(game, new KingdomStoneConversionRequestPacket(1) { ItemIDs = set.ToArray() });
			Assert.True(made.IsSuccess);
			Assert.Equal(1, made.ItemLevel.m_value);
			Assert.DoesNotContain(inventory.Items, i => set.Contains(i.ID));

			KingdomStoneLevelupConfirmPacket raised = session.Request<KingdomStoneLevelupConfirmPacket>(game,
				new KingdomStoneLevelupRequestPacket(1, new[] { new StackInventoryItem(new StackItemTableID(33001), 1, 0) }));
			Assert.Equal(50, raised.ItemExp.RawValue);
			Assert.Equal(1, inventory.FindStackItem(new StackItemTableID(33001)).Count);
			KingdomStoneInfo held = Assert.Single(session.Request<KingdomStoneInfoConfirmPacket>(game, new KingdomStoneInfoRequestPacket()).KingdomStoneInfos);
			Assert.Equal(1, held.ItemLevel.m_value);
		}
	}

	/// <summary>
	/// ElementalUpgradeDialog's requests: two fire stones (100 gold each, as crafted) raise the
	/// first fire socket to level 1; a kingdom material is not the element's and is refused; only
	/// then fire can be made the character's element, water (all sockets at 0) cannot.
	/// </summary>
	[Fact]
	public void FireStonesRaiseAFireSocketWhichThenLetsFireBeChosen()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("element-tester");
			Account account = FirstAccount(session);
			account.GetInventory(1).StackItems.Add(new StackInventoryItem(new StackItemTableID(34001), 2, 0));
			account.GetInventory(1).StackItems.Add(new StackInventoryItem(new StackItemTableID(33001), 1, 0));
			ElementalChangeRequestPacket fire = new ElementalChangeRequestPacket { ClassID = new ClassID(1), ElementalType = ElementalType.FireElemental };
			Assert.False(session.Request<ElementalChangeConfirmPacket>(game, fire).IsSuccess);

			ElementalLevelupRequestPacket wrong = new ElementalLevelupRequestPacket { ElementalType = ElementalType.FireElemental, StackInventoryItems = new[] { new StackInventoryItem(new StackItemTableID(33001), 1, 0) } };
			Assert.False(session.Request<ElementalLevelupConfirmPacket>(game, wrong).IsSuccess);
			ElementalLevelupConfirmPacket raised = session.Request<ElementalLevelupConfirmPacket>(game,
				new ElementalLevelupRequestPacket { ElementalType = ElementalType.FireElemental, StackInventoryItems = new[] { new StackInventoryItem(new StackItemTableID(34001), 2, 0) } });
			Assert.Equal(1, Assert.Single(raised.ElementalInfos).ElementalLevelInfos[0].Level);
			Assert.Equal(session.Authorized.Gold.m_value - 200, raised.Gold.m_value);
			Assert.Equal(0, Assert.Single(raised.StackInventoryItems).Count);

			Assert.False(session.Request<ElementalChangeConfirmPacket>(game, new ElementalChangeRequestPacket { ClassID = new ClassID(1), ElementalType = ElementalType.WaterElemental }).IsSuccess);
			Assert.Equal(ElementalType.FireElemental, session.Request<ElementalChangeConfirmPacket>(game, fire).ElementalType);
		}
	}

	/// <summary>
	/// The player's elemental values (ElementalTable.CalculateElementalValue, as the character info
	/// shows them): with fire chosen, a raised water socket counts water's rows, not fire's.
	/// </summary>
	[Fact]
	public void EachElementsSocketsCountThatElementsRows()
	{
		List<ElementalTableInfo> rows = (List<ElementalTableInfo>)typeof(ElementalTable).GetField("m_elements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		List<ElementalTableInfo> loaded = new List<ElementalTableInfo>(rows);
		UnityEngine.GameObject creatureObject = new UnityEngine.GameObject("creature");
		try
		{
			ElementalTable.Clear();
			ElementalTable.Load(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(
				"ElementalType,SocketType,Level,NeedExp,Elemental_Value,Name,Desc,IconURL\n" +
				"FireElemental,Outer,1,200,10,F,F,F\nFireElemental,Inner,1,200,1,F,F,F\n" +
				"WaterElemental,Outer,1,200,30,W,W,W\nWaterElemental,Inner,1,200,3,W,W,W\n")));
			creatureObject.SetActive(false);
			CreatureScript creature = creatureObject.AddComponent<CreatureScript>();
			typeof(CreatureScript).GetField("m_stat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(creature, new CreatureStat());
			ElementalLevelInfo[] raised = { new ElementalLevelInfo { Level = 1 } };
			CreatureInfo info = new CreatureInfo { ElementalType = ElementalType.FireElemental, ElementalInfos = new[] {
				new ElementalInfo { ElementalType = ElementalType.FireElemental, ElementalLevelInfos = raised },
				new ElementalInfo { ElementalType = ElementalType.WaterElemental, ElementalLevelInfos = raised } } };

			ElementalTable.CalculateElementalValue(info, creature);
			Assert.Equal(11, creature.FireElementalValue);
			Assert.Equal(33, creature.WaterElementalValue);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(creatureObject);
			ElementalTable.Clear();
			rows.AddRange(loaded);
		}
	}

	/// <summary>
	/// PetEvolveDialog's request (InventoryManager.ReqPetEvolve): two puppies (as crafted) at their
	/// grade's full exp, fed by their level-up, become a hound; below it they are refused.
	/// </summary>
	[Fact]
	public void TwoPuppiesAtFullExpEvolveIntoAHound()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("pet-tester");
			CreatureInventory inventory = FirstAccount(session).GetInventory(1);
			InventoryItem puppy = Account.NewItem(new ItemTableID(16001));
			InventoryItem other = Account.NewItem(new ItemTableID(16001));
			inventory.Items.Add(puppy);
			inventory.Items.Add(other);
			PetEvolveRequestPacket evolve = new PetEvolveRequestPacket { PetID1 = puppy.ID, PetID2 = other.ID };
			Assert.Equal(PetEvolveConfirmPacket.ResultType.SUCCESS + 1, session.Request<PetEvolveConfirmPacket>(game, evolve).Result);

			// Their level-up (ItemUpgradeDialog's ItemUpgrade): two pet foods reach PetGradeTable's 100 and stay puppies
			inventory.StackItems.Add(new StackInventoryItem(new StackItemTableID(36001), 4, 0));
			foreach (InventoryItem pet in new[] { puppy, other })
			{
				ItemUpgradeConfirmPacket fed = session.Request<ItemUpgradeConfirmPacket>(game, new ItemUpgradeRequestPacket { TargetItemID = pet.ID, MaterialStackItems = new[] { new StackInventoryItem(new StackItemTableID(36001), 2, 0) } });
				Assert.Equal(100, fed.ItemExp.m_value);
				Assert.Equal(16001, pet.ItemTableID.RawValue);
			}
			ClientUpdaterItem evolved = Assert.Single(session.Request<PetEvolveConfirmPacket>(game, evolve)._ClientUpdater._Items);
			Assert.Equal(16002, Assert.Single(evolved._AddItem).ItemTableID.RawValue);
			Assert.Equal(2, evolved._DeleteItem.Length);
			Assert.Equal(16002, Assert.Single(inventory.Items, i => i.ItemTableID.RawValue / 1000 == 16).ItemTableID.RawValue);
		}
	}

	/// <summary>
	/// As the README taps it in the camp: a crafted costume in the inventory's costume tab is worn in
	/// the value slot the two-choice dialog offers (ItemEquip).
	/// </summary>
	[Fact]
	public void ACraftedCostumeIsWornInTheValueSlotAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Tap("Renderer12"), "the costume's recipe");
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => engine.InventoryManager.GetBagItem(new ItemTableID(17001)) != null, "the costume");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Look().Contains("<item0> +1 StarterWeapon"), "the bag");
			// The bag's tabs take a touch once its loading is over (the README's wait 3).
			for (int frame = 0; frame < 90; ++frame)
				UnityEngine.Host.Step(1f / 30f);
			Assert.True(Commands.Tap("tabbuttonPrefab(Clone)@Costume"));
			StartTests.RunUntil(() => Commands.Tap("item0@CampCostume"), "the costume tab");
			StartTests.RunUntil(() => Commands.Tap("m_equipButton"), "the costume's information");
			StartTests.RunUntil(() => Commands.Tap("button1"), "the slot choice");
			StartTests.RunUntil(() => engine.InventoryManager.GetBagItem(new ItemTableID(17001)).IsEquip, "the costume worn");
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
	/// <summary>
	/// ItemLevelUpDialog's request for a costume: the stand-in asks CostumeLevelTable's counts, as the
	/// dialog shows them (two level-up stones at level 1, where ItemLevelTable's row asks three).
	/// </summary>
	[Fact]
	public void ACostumeLevelsUpOnCostumeLevelTablesCounts()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("costume-tester");
			CreatureInventory inventory = FirstAccount(session).GetInventory(1);
			InventoryItem costume = Account.NewItem(new ItemTableID(17001));
			inventory.Items.Add(costume);
			inventory.StackItems.Add(new StackInventoryItem(new StackItemTableID(32001), 2, 0));
			inventory.StackItems.Add(new StackInventoryItem(new StackItemTableID(35001), 1, 0));
			ItemLevelupConfirmPacket reply = session.Request<ItemLevelupConfirmPacket>(game,
				new ItemLevelupRequestPacket(costume.ID, new StackItemTableID(32001), new StackItemTableID(35001), StackItemTableID.Invalid));
			Assert.Equal(ItemLevelupConfirmPacket.ResultType.SUCCESS, reply.Result);
			Assert.All(reply.MaterialStackItems, m => Assert.Equal(0, m.Count));
		}
	}

	/// <summary>
	/// SealedBookSocketDialog's requests on the first book: refused till its mission (done at level 1)
	/// is rewarded, which opens it; two seal stones (as crafted) go into its two sockets, a taken one
	/// is refused; one comes back for its RemoveGold; the empty socket's type is drawn again for gems.
	/// </summary>
	[Fact]
	public void ARewardedSealedBookTakesSealStonesAndGivesThemBack()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("book-tester");
			CreatureInventory inventory = FirstAccount(session).GetInventory(1);
			StackItemTableID stone = new StackItemTableID(37001);
			inventory.StackItems.Add(new StackInventoryItem(stone, 2, 0));
			SealedBookStoneAppendRequestPacket first = new SealedBookStoneAppendRequestPacket { TargetBookID = 1, AppendPos = 0, StackItemTableID = stone };
			Assert.False(session.Request<SealedBookStoneAppendConfirmPacket>(game, first).IsSuccess);
			MissionInfoKey book = new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_SEALEDBOOK, ID = new MissionTableID(1) };
			Assert.Equal(new[] { 1 }, session.Request<MissionRewardConfirmPacket>(game, new MissionRewardRequestPacket(book)).NewlyEarnedSealedBooks);

			Assert.True(session.Request<SealedBookStoneAppendConfirmPacket>(game, first).IsSuccess);
			Assert.False(session.Request<SealedBookStoneAppendConfirmPacket>(game, first).IsSuccess);
			first.AppendPos = 1;
			Assert.True(session.Request<SealedBookStoneAppendConfirmPacket>(game, first).IsSuccess);
			Assert.Null(inventory.FindStackItem(stone));

			SealedBookStoneRemoveConfirmPacket removed = session.Request<SealedBookStoneRemoveConfirmPacket>(game, new SealedBookStoneRemoveRequestPacket { TargetBookID = 1, RemovePoss = new byte[] { 0 } });
			Assert.Equal(session.Authorized.Gold.m_value - 100, removed._ClientUpdater._Golds[0]._TotalGold.m_value);
			Assert.Equal(1, inventory.FindStackItem(stone).Count);
			SealedBookSocketChangeConfirmPacket changed = session.Request<SealedBookSocketChangeConfirmPacket>(game, new SealedBookSocketChangeRequestPacket { TargetBookID = 1, TargetPos = 0 });
			Assert.NotEqual(1, changed.ResultSocketType);
			Assert.Equal(session.Authorized.Gem.m_value - 10, changed._ClientUpdater._Gems[0]._TotalGem.m_value);
		}
	}
}
