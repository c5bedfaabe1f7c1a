using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// The shop's rules: product states as the authorize/shop-open confirms hand them to
/// ShopDataManager, the purchase confirm's result product, and the currency check InventoryManager.CanBuy
/// makes before a purchase is sent.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	[Fact]
	public void APurchaseConfirmSetsTheWalletPutsMailedGoodsInTheMailBoxAndKeepsOnlyARealMileage()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		ShopPurchaseConfirmPacket confirm = new ShopPurchaseConfirmPacket();
		confirm.ResultProduct = new ShopResultProduct
		{
			Gold = new Gold(1200), Gem = new Gem(30), HonorPoint = 7, Akkad = 2, TicketCount = -1, MileagePoint = 450,
			InventoryItems = new InventoryItem[0],
			MailBoxInfos = new[] { new MailBoxInfo { MailNO = 9, MailType = MailType.ItemPackage, PeriodType = PeriodType.Permanent } },
		};

		ShopDataManager.ProcessShopResultProduct(confirm.ResultProduct, ShopType.Normal);
		confirm.ResultProduct.MileagePoint = 0;
		confirm.ResultProduct.MailBoxInfos = new MailBoxInfo[0];
		ShopDataManager.ProcessShopResultProduct(confirm.ResultProduct, ShopType.Normal);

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
