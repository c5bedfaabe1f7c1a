/// <summary>
/// Compares the server's bundle list with the bundles on the device and finds what must be
/// downloaded.
/// </summary>
public abstract class AssetBundlePatchCheckOperation : AssetBundleLoadOperation
{
    public abstract int TotalCount { get; }

    public abstract int CompleteCount { get; }

    public abstract long NeedDownloadBytes { get; }

    public abstract int NeedDownloadCounts { get; }

    public abstract string[] NeedDownloadAssetBundles { get; }
}
