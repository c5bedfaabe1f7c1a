// Stands in for the Unity engine: UnityEngine.AssetBundleRequest.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object[] m_assets;

        internal AssetBundleRequest(Object[] assets)
        {
            m_assets = assets;
            // Finishes at once, unlike Unity, where the assets load over later frames and isDone
            // starts false.
            Complete();
        }

        public Object asset { get { return m_assets.Length > 0 ? m_assets[0] : null; } }
        public Object[] allAssets { get { return m_assets; } }
    }
}
