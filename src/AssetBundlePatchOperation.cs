/// <summary>
/// Downloads the bundles a patch check found and puts them in place.
/// </summary>
public abstract class AssetBundlePatchOperation : AssetBundleLoadOperation
{
    public abstract float Progress { get; }

    public abstract string CurrentName { get; }

    public abstract int TotalCount { get; }

    public abstract int CompleteDownloadCount { get; }

    public abstract int CompleteExtractCount { get; }

    public abstract long NeedDownloadBytes { get; }

    public abstract long DownloadedBytes { get; }

    public abstract DownloadErrorType ErrorCode { get; }

    /// <summary>
    /// A patch fails with an error code; the code's name is the error text.
    /// </summary>
    public override string Error
    {
        get
        {
            if (ErrorCode == DownloadErrorType.None)
            {
                return null;
            }
            return ErrorCode.ToString();
        }
    }
}
