/*
 * IPurchaser implementation that treats every purchase as an immediate success. Buy builds a
 * PurchaseParam with a fresh GUID transaction id, a fixed USD price and a serialized UnityReceipt
 * whose store is "fake". It then calls the success callback before returning. The failure callback
 * is never kept or called, and the transaction-finishing methods do nothing.
 */
using Newtonsoft.Json;
using System;
using Assets.Script.Common;

namespace Assets.Script.Engine
{
	/// <summary>
	/// 구매 성공으로 가장하는 가짜 구매 기능
	/// </summary>
	public class FakePurchaser : IPurchaser
	{
		private readonly Action<PurchaseParam> m_onSuccess;

		public FakePurchaser(Action<PurchaseParam> onSuccess, Action<string, PurchaseFailureReason> onFailed)
		{
			m_onSuccess = onSuccess;
		}

		public bool IsInitialized()
		{
			return true;
		}

		public bool CanBuy(string productId)
		{
			return true;
		}

		public bool Buy(string productId, string payload)
		{
			PurchaseParam param = new PurchaseParam();
			param.productId = productId;
			param.transactionId = Guid.NewGuid().ToString();
			param.currencyCode = "USD";
			param.price = "123.00";

			UnityReceipt local = new UnityReceipt();
			local.Store = "fake";
			local.TransactionID = param.transactionId;
			local.Payload = string.Empty;

			param.receipt = JsonConvert.SerializeObject(local);

			// The success handler runs synchronously inside Buy, before Buy returns true to its
			// caller.
			m_onSuccess(param);
			return true;
		}

		public void FinishTransaction(string productId, string transactionId)
		{

		}

		public void FinishPendingTransactions()
		{

		}
	}
}
