/*
 * Store purchase contract: check readiness and availability, start a purchase with a payload, and
 * finish transactions by product and transaction ID.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IPurchaser
    {
        bool IsInitialized();
        bool CanBuy(string productId);
        bool Buy(string productId, string payload);
        void FinishTransaction(string productId, string transactionId);
        void FinishPendingTransactions();
    }
}
