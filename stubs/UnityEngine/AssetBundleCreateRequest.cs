// Stands in for the Unity engine: UnityEngine.AssetBundleCreateRequest.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle m_assetBundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            m_assetBundle = bundle;
            // Finishes at once, unlike Unity, where the bundle loads over later frames and isDone
            // starts false.
            Complete();
        }

        public AssetBundle assetBundle { get { return m_assetBundle; } }
    }
}
