// Stands in for the Unity engine: UnityEngine.MeshFilter, the mesh a renderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh m_sharedMesh;
        bool m_instanced;

        public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; m_instanced = false; } }

        // As in the engine, reading mesh makes this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_instanced)
                {
                    m_sharedMesh = m_sharedMesh != null ? m_sharedMesh.Copy() : new Mesh();
                    m_instanced = true;
                }
                return m_sharedMesh;
            }
            set { m_sharedMesh = value; m_instanced = true; }
        }
    }
}
