/// <summary>
/// Download failure reasons numbered 0 to 8 in declaration order, with None first.
/// </summary>
public enum DownloadErrorType
{
    None,
    NoFileInfo,
    CRC,
    FileSizeMismatch,
    NoResponse,
    Timeout,
    Unhandled,
    BrokenCrc_DynamicDownload,
    Other_DynamicDownload,
}
