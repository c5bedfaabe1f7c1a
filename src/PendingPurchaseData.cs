/*
 * Serializable record of a held-back purchase, keyed by product id, with its result and
 * transaction id.
 */
using System;
using Assets.Script.Common;


/// <summary>
/// 보류된 구매 데이터
/// </summary>
[Serializable]
public class PendingPurchaseData
{
	public PendingPurchaseData()
	{
	}

	public PendingPurchaseData(string productId)
		: this()
	{
		this.productId = productId;
	}


	public string productId;
	public PurchaseResult purchaseResult;
	public string transactionId;
}
