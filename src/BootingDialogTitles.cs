using Assets.Script;

/// <summary>
/// Titles of the booting scene's download questions.
/// </summary>
public static class BootingDialogTitles
{
    /// <summary>
    /// Asking to download over mobile data is a notice; the other questions ask to retry.
    /// </summary>
    public static string GetDownloadQueryString(BootingDownloadQuery query)
    {
        if (query == BootingDownloadQuery.AllowCarrierData)
        {
            return SystemMessage.Get(SystemMessage.Key.Notice);
        }
        return SystemMessage.Get(SystemMessage.Key.Retry);
    }
}
