/*
 * Maps each booting download question to its system message key and builds the text the dialog
 * shows; any value without its own case falls back to the ReRetryForUnhandled message.
 */
using Assets.Script;

/// <summary>
/// Texts of the booting scene's download questions, one per question.
/// </summary>
public static class BootingDialogMessages
{
    /// <summary>
    /// The question's text with the bundle's name under it.
    /// </summary>
    public static string GetDownloadQueryString(BootingDownloadQuery query, string assetBundleName)
    {
        string message = SystemMessage.Get(GetKey(query));
        // A null or empty name returns the message alone; otherwise the name goes on its own line,
        // as "message\nbundle".
        if (string.IsNullOrEmpty(assetBundleName))
        {
            return message;
        }
        return message + "\n" + assetBundleName;
    }

    static SystemMessage.Key GetKey(BootingDownloadQuery query)
    {
        switch (query)
        {
            case BootingDownloadQuery.RetryForCrc: return SystemMessage.Key.BootingDialog_DownloadQuery_RetryForCrc;
            case BootingDownloadQuery.RetryForFileSizeMismatch: return SystemMessage.Key.BootingDialog_DownloadQuery_RetryForFileSizeMismatch;
            case BootingDownloadQuery.RetryForNoResponse: return SystemMessage.Key.BootingDialog_DownloadQuery_RetryForNoResponse;
            case BootingDownloadQuery.RetryForTimeOut: return SystemMessage.Key.BootingDialog_DownloadQuery_RetryForTimeOut;
            case BootingDownloadQuery.AllowCarrierData: return SystemMessage.Key.BootingDialog_DownloadQuery_AllowCarrierData;
            default: return SystemMessage.Key.BootingDialog_DownloadQuery_ReRetryForUnhandled;
        }
    }
}
