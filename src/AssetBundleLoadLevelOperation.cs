/// <summary>
/// Loads the bundle(s) a scene is built from, before the scene itself is loaded.
/// </summary>
public abstract class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
}
