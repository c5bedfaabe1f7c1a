/// <summary>
/// Loads one asset out of a bundle.
/// </summary>
public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    protected string m_assetBundleName;

    public string AssetBundleName
    {
        get { return m_assetBundleName; }
    }

    public abstract T GetAsset<T>() where T : UnityEngine.Object;

    public abstract UnityEngine.Object GetAsset();

    public abstract float Progress { get; }
}
