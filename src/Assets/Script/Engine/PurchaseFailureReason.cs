/*
 * Purchase failure reasons, with Unknown as the seventh and last value.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }
}
