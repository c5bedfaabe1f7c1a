// Stands in for the Unity engine: UnityEngine.Renderer, keeping materials and settings (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_sharedMaterials = new Material[0];
        bool[] m_instanced = new bool[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set
            {
                m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_instanced = new bool[m_sharedMaterials.Length];
            }
        }

        /// <summary>
        /// Read only in this stub, unlike Unity, whose sharedMaterial can also be set.
        /// </summary>
        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length == 0 ? null : m_sharedMaterials[0]; }
        }

        // As in the engine, reading material(s) gives this renderer its own copies of the shared ones.
        public Material material
        {
            get
            {
                if (m_sharedMaterials.Length == 0) return null;
                Instance(0);
                return m_sharedMaterials[0];
            }
            set
            {
                if (m_sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                Set(0, value);
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_sharedMaterials.Length; i++) Instance(i);
                return (Material[])m_sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < m_instanced.Length; i++) m_instanced[i] = true;
            }
        }

        void Instance(int index)
        {
            if (m_instanced[index]) return;
            Material shared = m_sharedMaterials[index];
            Material copy = null;
            if (shared != null)
            {
                copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
            }
            Set(index, copy);
        }

        // The arrays are replaced, not written into, so a copy made by Instantiate keeps its own.
        void Set(int index, Material material)
        {
            Material[] materials = (Material[])m_sharedMaterials.Clone();
            bool[] instanced = (bool[])m_instanced.Clone();
            materials[index] = material;
            instanced[index] = true;
            m_sharedMaterials = materials;
            m_instanced = instanced;
        }
    }
}
