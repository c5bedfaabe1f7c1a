using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// Real-money purchase: the store side CashBuyer buys through (Purchaser on the billing stand-in,
/// which answers unpaid unless the test pays), and CashBuyer's own retry of the receipt packet.
/// </summary>
public class CashBuyerTests
{
	[Fact]
	public void TheServerGivesACashProductOnlyForAPaidPurchaseOfAPayloadItHandedOut()
	{
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Buyer");
			BillingStore store = new BillingStore();
			Purchaser purchaser = new Purchaser(store);
			PendingPurchaseData answer = null;
			purchaser.PurchaseCallback = (productId, data) => answer = data;
			System.Func<int, IAPStartConfirmPacket> start = id => session.Request<IAPStartConfirmPacket>(game, new IAPStartRequestPacket(id));
			System.Func<IAPEndConfirmPacket> end = () => session.Request<IAPEndConfirmPacket>(game, new IAPEndRequestPacket(answer.purchaseResult));

			Assert.False(start(11).IsSuccess);
			purchaser.BuyProductID("gem_100", start(1).Payload);
			// The callback caught the declined answer, so end sends a failed result; the server
			// refuses it and tells the client to drop the receipt.
			IAPEndConfirmPacket unpaid = end();
			Assert.False(unpaid.IsSuccess);
			Assert.True(unpaid.DeleteReceipt);

			store.Pay("gem_100");
			purchaser.BuyProductID("gem_100", start(1).Payload);
			IAPEndConfirmPacket paid = end();
			Assert.True(paid.IsSuccess);
			Assert.Equal(1, paid.ShopTableID);
			Assert.Equal(100, paid.ResultProduct.RewardGem.RawValue);
			// The paid total is 100 above the total the unpaid attempt reported, so nothing was
			// granted before payment.
			Assert.Equal(unpaid.ResultProduct.Gem.RawValue + 100, paid.ResultProduct.Gem.RawValue);
			// The same receipt again gives nothing more.
			Assert.False(end().IsSuccess);
		}
	}

	[Fact]
	public void AStorePurchaseFailsUnpaidAndOnlyAPaidOneIsHeldUntilTheServerConfirmsIt()
	{
		BillingStore store = new BillingStore();
		Purchaser purchaser = new Purchaser(store);
		List<PendingPurchaseData> answers = new List<PendingPurchaseData>();
		purchaser.PurchaseCallback = (productId, data) => answers.Add(data);

		Assert.True(purchaser.BuyProductID("gem_100", 77));
		Assert.False(answers[0].purchaseResult.Success);
		Assert.Equal(PurchaseFailureReason.PaymentDeclined, answers[0].purchaseResult.FailureReason);
		Assert.Empty(purchaser.pendingPurchaseses.dictionary);

		store.Pay("gem_100");
		Assert.True(purchaser.BuyProductID("gem_100", 77));
		PendingPurchaseData paid = answers[1];
		Assert.True(paid.purchaseResult.Success);
		Assert.Equal(77, paid.purchaseResult.Payload);
		// While gem_100's paid purchase is pending, another buy of it is refused, and the pending
		// entry is the very object the callback received.
		Assert.False(purchaser.BuyProductID("gem_100", 78));
		Assert.Same(paid, purchaser.pendingPurchaseses.Get("gem_100"));

		// Confirming with the transaction id clears it from both the pending table and the store's
		// unfinished list.
		purchaser.ConfirmPurchase("gem_100", paid.transactionId);
		Assert.Empty(purchaser.pendingPurchaseses.dictionary);
		Assert.Empty(store.UnfinishedPurchases);
	}

	[Fact]
	public void TheReceiptRetryRunsOnceAtOnceAndThenTwiceMoreBeforeGivingUp()
	{
		int runs = 0;
		// The constructor runs the action once; the first two Try calls run it again and return
		// true, and the third returns false without running it, so runs ends at 3.
		CashBuyer.Retryer retryer = new CashBuyer.Retryer(() => runs++);
		Assert.Equal(1, runs);

		Assert.True(retryer.Try());
		Assert.True(retryer.Try());
		Assert.False(retryer.Try());
		Assert.Equal(3, runs);
	}
}
