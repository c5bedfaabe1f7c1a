/*
 * Six download query cases numbered 0 to 5, with RetryForCrc as default.
 */
namespace Assets.Script
{
    public enum BootingDownloadQuery
    {
        RetryForCrc, RetryForFileSizeMismatch,
        RetryForNoResponse, RetryForTimeOut,
        ReRetryForUnhandled, AllowCarrierData
    }
}
