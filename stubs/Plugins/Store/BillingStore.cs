// Stands in for the platform store's billing (Google Play / App Store): it lists no payment; every purchase answers unpaid unless a test has paid it with Pay.
using System;
using System.Collections.Generic;

/// <summary>
/// A purchase the store has been paid for and not yet finished (consumed).
/// </summary>
public class StorePurchase
{
    public string ProductId;
    public string TransactionId;
    public string Payload;
    public string Receipt;
}

public class BillingStore
{
    readonly Dictionary<string, int> m_paidProducts = new Dictionary<string, int>();
    readonly List<StorePurchase> m_unfinished = new List<StorePurchase>();
    int m_transactionCount;

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// The store is reached at once.
    /// </summary>
    public void Initialize(Action<bool> onInitialized)
    {
        IsInitialized = true;
        if (onInitialized != null)
            onInitialized(true);
    }

    /// <summary>
    /// Only a test calls this: the next purchase of the product goes through as paid.
    /// </summary>
    public void Pay(string productId)
    {
        int count;
        m_paidProducts.TryGetValue(productId, out count);
        m_paidProducts[productId] = count + 1;
    }

    /// <summary>
    /// Paid: onPurchased with the purchase, which stays unfinished until FinishTransaction.
    /// Otherwise onFailed with "unpaid" (or "not initialized").
    /// </summary>
    public void Purchase(string productId, string payload, Action<StorePurchase> onPurchased, Action<string, string> onFailed)
    {
        if (!IsInitialized)
        {
            onFailed(productId, "not initialized");
            return;
        }

        int count;
        if (!m_paidProducts.TryGetValue(productId, out count) || count <= 0)
        {
            onFailed(productId, "unpaid");
            return;
        }
        m_paidProducts[productId] = count - 1;

        ++m_transactionCount;
        var purchase = new StorePurchase();
        purchase.ProductId = productId;
        purchase.TransactionId = "standin-" + m_transactionCount;
        purchase.Payload = payload;
        purchase.Receipt = string.Empty;
        m_unfinished.Add(purchase);
        onPurchased(purchase);
    }

    public List<StorePurchase> UnfinishedPurchases
    {
        get { return new List<StorePurchase>(m_unfinished); }
    }

    public void FinishTransaction(string transactionId)
    {
        m_unfinished.RemoveAll(p => p.TransactionId == transactionId);
    }
}
