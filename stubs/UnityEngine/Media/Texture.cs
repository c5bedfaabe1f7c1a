// Stands in for the Unity engine: UnityEngine.Texture, an image's size and sampling (nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
