// Stands in for the Unity engine: UnityEngine.ResourceRequest.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_asset;

        internal ResourceRequest(Object asset) { m_asset = asset; }

        public Object asset { get { return m_asset; } }
    }
}
