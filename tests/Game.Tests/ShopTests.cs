/*
 * Tests the shop. Start creates an engine and loads one shop table CSV from the data folder that
 * StartUp.FindData finds. Purchases then go through StandInSession, and each successful confirm's
 * ResultProduct is passed to ShopDataManager.ProcessShopResultProduct, which sets the wallet that
 * InventoryManager.CanBuy checks. The session tests clear ShopTable when they finish, so later
 * tests start without those rows. The last two tests build the confirm or the product states by
 * hand and need no session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.LoginServer;
using Xunit;

/// <summary>
/// The shop's rules: product states as the authorize/shop-open confirms hand them to
/// ShopDataManager, the purchase confirm's result product, and the currency check InventoryManager.CanBuy
/// makes before a purchase is sent.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	// The shared start: a new engine with the shop table of data/ the test names.
	static Engine Start(string table, Action<Stream> load)
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		ShopTable.Clear();
		// The CSV is read from AssetBundles/asset/table.ab/ under the data folder, by the load
		// method the test passes in.
		using (FileStream stream = File.OpenRead(Path.Combine(StartUp.FindData(), "AssetBundles/asset/table.ab/" + table + ".csv")))
		{
			load(stream);
		}
		return engine;
	}

	[Fact]
	public void TheShopSellsItsTableRowsTakesThePriceAndTheMileageRewardComesByMail()
	{
		Engine engine = Start("ShopTable", ShopTable.Load);
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("Shopper");
			ShopOpenConfirmPacket open = session.Request<ShopOpenConfirmPacket>(game, new ShopOpenRequestPacket());
			Assert.Equal(0, open.MileagePoint);
			// Product 12 of the Normal shop is looked up through ShopDataManager after the
			// shop-open request.
			ShopItemInfo goldChest = engine.ShopDataManager.GetShopItem(ShopType.Normal, 12).Info;
			Assert.Equal(new[] { "Hot", "Gold", "Ticket", "Gem" }, engine.ShopDataManager.GetTabGroup(ShopType.Normal));

			// Only successful confirms are processed, so the client wallet changes only when the
			// server accepted the purchase.
			Func<int, ShopPurchaseConfirmPacket> buy = id =>
			{
				ShopPurchaseConfirmPacket confirm = session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(id));
				if (confirm.IsSuccess)
					ShopDataManager.ProcessShopResultProduct(confirm.ResultProduct, ShopType.Normal);
				return confirm;
			};
			// The free gems once, then refused.
			Assert.Equal(20, buy(3).ResultProduct.RewardGem.RawValue);
			Assert.False(buy(3).IsSuccess);
			// Gold chests for gems while the client's own check lets them be sent.
			long gold = engine.InventoryManager.CurrentGold.RawValue;
			int chests = 0;
			for (; engine.InventoryManager.CanBuy(goldChest); ++chests)
				Assert.Equal(6000, buy(12).ResultProduct.RewardGold.RawValue);
			Assert.True(chests > 0);
			Assert.Equal(gold + 6000 * chests, engine.InventoryManager.CurrentGold.RawValue);
			Assert.InRange(engine.InventoryManager.CurrentGem.RawValue, 0, 49);
			Assert.False(buy(12).IsSuccess);
			Assert.Equal(50 * chests, ShopDataManager.GetMileagePoint());

			// Each step the mileage reaches gives its reward by mail, one step a request.
			MileageRewardConfirmPacket reward = session.Request<MileageRewardConfirmPacket>(game, new MileageRewardRequestPacket());
			Assert.Equal(1, reward.MileageRewardStep);
			Assert.Equal(MailType.Gold, reward.MailBoxInfos[0].MailType);
			while (reward.IsSuccess)
				reward = session.Request<MileageRewardConfirmPacket>(game, new MileageRewardRequestPacket());
			Assert.Empty(reward.MailBoxInfos);
		}
		ShopTable.Clear();
	}

	[Fact]
	public void TheBlackMarketSellsItsHonorRowOnlyForHonorTheAccountHasEarned()
	{
		Engine engine = Start("BlackMarketShopTable", ShopTable.LoadBlackMarket);
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("Marketeer");
			session.Request<ShopOpenConfirmPacket>(game, new ShopOpenRequestPacket());
			// Product 101 of the black market is looked up after the shop opens.
			ShopItemInfo honorGold = engine.ShopDataManager.GetShopItem(ShopType.BlackMarket, 101).Info;
			// No honor yet: the code's own check (NotEnoughHonorPoint) and the server refuse it.
			Assert.False(engine.InventoryManager.CanBuy(honorGold));
			Assert.False(session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(101)).IsSuccess);
			// Five infinity tower floors at 10 honor each pay its 50.
			session.Request<InfinityTowerStartConfirmPacket>(game, new InfinityTowerStartRequestPacket(1, new bool[4]));
			session.Request<LoadingCompleteConfirmPacket>(game, new LoadingCompleteRequestPacket());
			session.Request<InfinityTowerEnd_2_ConfirmPacket>(game, new InfinityTowerEnd_2_RequestPacket(5, 95000, false, new BattleResult()));
			ShopPurchaseConfirmPacket bought = session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(101));
			Assert.True(bought.IsSuccess);
			ShopDataManager.ProcessShopResultProduct(bought.ResultProduct, ShopType.BlackMarket);
			// After the purchase, CanBuy is false again, since the honor it needs was spent.
			Assert.Equal(15000, engine.InventoryManager.CurrentGold.RawValue);
			Assert.False(engine.InventoryManager.CanBuy(honorGold));
		}
		ShopTable.Clear();
	}

	[Fact]
	public void TheGuildShopsProductIsSoldForItsOwnPrice()
	{
		Engine.Instance = new Engine(null);
		// The first GuildShopTable row supplies both the product id and its price.
		Dictionary<string, string> product = DataTables.Rows("GuildShopTable")[0];
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("GuildShopper");
			ShopResultProduct bought = session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(DataTables.Int(product, "ShopTableID"))).ResultProduct;
			// The assertions take the new character's wallet as 10000 gold and 100 gems. Only the
			// gold drops, by the row's Price.
			Assert.Equal(10000 - DataTables.Int(product, "Price"), bought.Gold.RawValue);
			Assert.Equal(100, bought.Gem.RawValue);
		}
	}

	[Fact]
	public void AGachaDrawsAStackItemOfItsPoolsByMailAndTakingTheMailPutsItInTheBag()
	{
		Engine.Instance = new Engine(null);
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("Gambler");
			// Product 14 leaves 70 gems, and its prize comes as a single StackItem mail.
			ShopPurchaseConfirmPacket bought = session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(14));
			Assert.Equal(70, bought.ResultProduct.Gem.RawValue);
			MailBoxInfo mail = Assert.Single(bought.ResultProduct.MailBoxInfos);
			Assert.Equal(MailType.StackItem, mail.MailType);
			Assert.Contains(mail.MailTypeValue, new[] { 30001, 32001 });

			// Taking the mail returns the stack with the same table id as the mail's
			// MailTypeValue.
			MailItemReceiveConfirmPacket taken = session.Request<MailItemReceiveConfirmPacket>(game, new MailItemReceiveRequestPacket { MailNO = mail.MailNO });
			StackInventoryItem stack = Assert.Single(taken.StackInventoryItem);
			Assert.Equal(mail.MailTypeValue, stack.StackItemTableID.m_value);
			// A new character has ten potions.
			Assert.Equal(mail.MailTypeValue == 30001 ? 11 : 1, stack.Count);
		}
	}

	[Fact]
	public void APurchaseConfirmSetsTheWalletPutsMailedGoodsInTheMailBoxAndKeepsOnlyARealMileage()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		// The confirm is built by hand, so the wallet becomes exactly 1200 gold, 30 gems and 7
		// honor.
		ShopPurchaseConfirmPacket confirm = new ShopPurchaseConfirmPacket();
		confirm.ResultProduct = new ShopResultProduct
		{
			Gold = new Gold(1200), Gem = new Gem(30), HonorPoint = 7, Akkad = 2, TicketCount = -1, MileagePoint = 450,
			InventoryItems = new InventoryItem[0],
			MailBoxInfos = new[] { new MailBoxInfo { MailNO = 9, MailType = MailType.ItemPackage, PeriodType = PeriodType.Permanent } },
		};

		ShopDataManager.ProcessShopResultProduct(confirm.ResultProduct, ShopType.Normal);
		// The second pass carries no mileage and no mail. The mileage stays at 450, and the Gachas
		// tab still holds just the one ItemPackage mail.
		confirm.ResultProduct.MileagePoint = 0;
		confirm.ResultProduct.MailBoxInfos = new MailBoxInfo[0];
		ShopDataManager.ProcessShopResultProduct(confirm.ResultProduct, ShopType.Normal);

		// CanBuy passes at exactly the balance and fails one past it: 1200 is allowed and 1201 is
		// not, and 31 gems and 8 honor exceed 30 and 7.
		Assert.True(engine.InventoryManager.CanBuy(1200, PurchaseType.Gold));
		Assert.False(engine.InventoryManager.CanBuy(1201, PurchaseType.Gold));
		Assert.False(engine.InventoryManager.CanBuy(31, PurchaseType.Gem));
		Assert.False(engine.InventoryManager.CanBuy(8, PurchaseType.HonorPoint));
		Assert.Equal(1, engine.MailBoxManager.GetMailTypeCount(MailBoxCategory.Gachas));
		Assert.Equal(450, ShopDataManager.GetMileagePoint());
	}

	[Fact]
	public void ProductStatesFromTheServerTurnAvailableOnlyOnceTheirWaitHasPassed()
	{
		ShopDataManager shop = new ShopDataManager();
		shop.ProcessPacketShopProductStateInfos(new[]
		{
			new ShopProductStateInfo { ShopID = 1, PurchaseState = ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_COOL_TIME, NextAvailableRemainSec = 0 },
			new ShopProductStateInfo { ShopID = 2, PurchaseState = ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET, NextAvailableRemainSec = 3600 },
			new ShopProductStateInfo { ShopID = 3, OpenState = ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY, OpenRemainSec = 3600 },
		});

		// Product 1's wait of 0 seconds has passed, so it turns AVAILABLE. Product 2 keeps
		// waiting, and its NextAvailableRemainSec is stored as an absolute Unix time, about now
		// plus 3600. Product 3's temporary open state is kept.
		shop.UpdateAllShopProductStateInfos();

		ShopProductStateInfo state;
		Assert.True(shop.GetShopProductStateInfo(1, out state));
		Assert.Equal(ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE, state.PurchaseState);
		Assert.True(shop.GetShopProductStateInfo(2, out state));
		Assert.Equal(ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET, state.PurchaseState);
		Assert.InRange(state.NextAvailableRemainSec - Util.GetUnixTimeNow(), 3590, 3600);
		Assert.True(shop.GetShopProductStateInfo(3, out state));
		Assert.Equal(ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY, state.OpenState);
	}
}
