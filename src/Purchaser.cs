using System;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using Newtonsoft.Json;

/// <summary>
/// The store side of CashBuyer: buys a product from the platform store and hands the result
/// (receipt with the server's payload, or the failure) to PurchaseCallback. A paid purchase is kept
/// in pendingPurchaseses until the game server has taken its receipt (ConfirmPurchase), so an
/// interrupted purchase can be sent again on the next start.
/// </summary>
public class Purchaser : IPurchaser
{
	/// <summary>
	/// The paid purchases not yet confirmed by the game server, one per product.
	/// </summary>
	public class PendingPurchases
	{
		public readonly Dictionary<string, PendingPurchaseData> dictionary = new Dictionary<string, PendingPurchaseData>();

		/// <summary>
		/// An empty (failed) purchase of the product when none is held.
		/// </summary>
		public PendingPurchaseData Get(string productId)
		{
			PendingPurchaseData data;
			if (dictionary.TryGetValue(productId, out data))
				return data;
			return new PendingPurchaseData(productId);
		}
	}

	public static Purchaser Instance { get; private set; }

	/// <summary>
	/// Made once, on the platform store.
	/// </summary>
	public static void InitInstance()
	{
		if (Instance != null)
			return;

		Instance = new Purchaser(new BillingStore());
	}

	private readonly BillingStore m_store;
	private bool m_initialized;

	public Action<string, PendingPurchaseData> PurchaseCallback;
	public readonly PendingPurchases pendingPurchaseses = new PendingPurchases();

	public Purchaser(BillingStore store)
	{
		m_store = store;
		m_store.Initialize(OnInitialized);
	}

	private void OnInitialized(bool success)
	{
		m_initialized = success;
		if (!success)
			return;

		// Paid purchases the store still holds are kept for CashBuyer to send again.
		foreach (StorePurchase purchase in m_store.UnfinishedPurchases)
		{
			if (!pendingPurchaseses.dictionary.ContainsKey(purchase.ProductId))
				pendingPurchaseses.dictionary.Add(purchase.ProductId, MakePaidData(purchase));
		}
	}

	public bool IsInitialized()
	{
		return m_initialized;
	}

	/// <summary>
	/// Not while a paid purchase of the product waits for the server.
	/// </summary>
	public bool CanBuy(string productId)
	{
		return m_initialized && !string.IsNullOrEmpty(productId) && !pendingPurchaseses.dictionary.ContainsKey(productId);
	}

	/// <summary>
	/// False, buying nothing, when the product cannot be bought now (a purchase of it is still
	/// pending); the store's answer comes through PurchaseCallback.
	/// </summary>
	public bool BuyProductID(string productId, long payload)
	{
		return Buy(productId, payload.ToString());
	}

	public bool Buy(string productId, string payload)
	{
		if (!CanBuy(productId))
			return false;

		m_store.Purchase(productId, payload, OnPurchased, OnPurchaseFailed);
		return true;
	}

	private void OnPurchased(StorePurchase purchase)
	{
		PendingPurchaseData data = MakePaidData(purchase);
		pendingPurchaseses.dictionary[purchase.ProductId] = data;
		if (PurchaseCallback != null)
			PurchaseCallback(purchase.ProductId, data);
	}

	private void OnPurchaseFailed(string productId, string reason)
	{
		var data = new PendingPurchaseData(productId);
		data.purchaseResult.Success = false;
		data.purchaseResult.FailureReason = reason == "unpaid" ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.PurchasingUnavailable;
		if (PurchaseCallback != null)
			PurchaseCallback(productId, data);
	}

	private static PendingPurchaseData MakePaidData(StorePurchase purchase)
	{
		var receipt = new UnityReceipt();
		receipt.Store = "store";
		receipt.TransactionID = purchase.TransactionId;
		receipt.Payload = purchase.Receipt;

		var data = new PendingPurchaseData(purchase.ProductId);
		data.transactionId = purchase.TransactionId;
		data.purchaseResult.Success = true;
		data.purchaseResult.Receipt = JsonConvert.SerializeObject(receipt);
		long payload;
		long.TryParse(purchase.Payload, out payload);
		data.purchaseResult.Payload = payload;
		return data;
	}

	/// <summary>
	/// The server has the receipt: the store purchase is finished and no longer pending.
	/// </summary>
	public void ConfirmPurchase(string productId, string transactionId)
	{
		m_store.FinishTransaction(transactionId);
		PendingPurchaseData data;
		if (pendingPurchaseses.dictionary.TryGetValue(productId, out data) && data.transactionId == transactionId)
			pendingPurchaseses.dictionary.Remove(productId);
	}

	public void FinishTransaction(string productId, string transactionId)
	{
		ConfirmPurchase(productId, transactionId);
	}

	/// <summary>
	/// Finishes the store purchases the server has already confirmed.
	/// </summary>
	public void FinishPendingTransactions()
	{
		foreach (StorePurchase purchase in m_store.UnfinishedPurchases)
		{
			PendingPurchaseData data;
			if (!pendingPurchaseses.dictionary.TryGetValue(purchase.ProductId, out data) || data.transactionId != purchase.TransactionId)
				m_store.FinishTransaction(purchase.TransactionId);
		}
	}
}
