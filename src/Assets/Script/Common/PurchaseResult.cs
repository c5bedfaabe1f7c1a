/*
 * Serializable record of one purchase attempt: a success flag with a failure reason, plus receipt,
 * price and payment details.
 */
using System;

using Assets.Script.Engine;

namespace Assets.Script.Common
{
    [Serializable]
    public struct PurchaseResult
    {
        public bool Success;
        public string Receipt;
        public PurchaseFailureReason FailureReason;

        public string CurrencyCode;
        public string PriceString;
        public string PayType;

        public long Payload;
    }
}
