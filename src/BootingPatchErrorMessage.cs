using Assets.Script;

/// <summary>
/// Which question the booting screen asks the player about a failed bundle download.
/// </summary>
public static class BootingPatchErrorMessage
{
    public static BootingDownloadQuery ErrorCodeToQuery(DownloadErrorType errorType)
    {
        switch (errorType)
        {
            case DownloadErrorType.CRC:
                return BootingDownloadQuery.RetryForCrc;
            case DownloadErrorType.FileSizeMismatch:
                return BootingDownloadQuery.RetryForFileSizeMismatch;
            case DownloadErrorType.NoResponse:
                return BootingDownloadQuery.RetryForNoResponse;
            case DownloadErrorType.Timeout:
                return BootingDownloadQuery.RetryForTimeOut;
            default:
                // None, NoFileInfo and Unhandled have no question of their own.
                return BootingDownloadQuery.ReRetryForUnhandled;
        }
    }
}
