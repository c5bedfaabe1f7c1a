// Stands in for the Unity engine: UnityEngine.Mesh, keeping vertices, channels and index lists (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        // Replaced, not written into, so a copy made by Instantiate keeps its own.
        List<int[]> m_indices = new List<int[]>();
        List<MeshTopology> m_topologies = new List<MeshTopology>();

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int vertexCount { get { return m_vertices.Length; } }
        /// <summary>
        /// The channel arrays are stored and returned as the same instances, unlike Unity, which
        /// copies them on each get and set, so writing into an array read from here changes the
        /// mesh.
        /// </summary>
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public Bounds bounds { get; set; }

        public void MarkDynamic() { }

        public void Clear() { Clear(true); }

        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0];
            normals = null;
            tangents = null;
            uv = null;
            uv2 = null;
            colors = null;
            colors32 = null;
            m_indices = new List<int[]>();
            m_topologies = new List<MeshTopology>();
        }

        /// <summary>
        /// Bounds are left as they were here, while Unity's SetIndices recalculates them by
        /// default.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            m_indices = new List<int[]>(m_indices);
            m_topologies = new List<MeshTopology>(m_topologies);
            while (m_indices.Count <= submesh)
            {
                m_indices.Add(new int[0]);
                m_topologies.Add(MeshTopology.Triangles);
            }
            m_indices[submesh] = indices != null ? (int[])indices.Clone() : new int[0];
            m_topologies[submesh] = topology;
        }

        public int[] GetIndices(int submesh) { return submesh < m_indices.Count ? (int[])m_indices[submesh].Clone() : new int[0]; }

        internal Mesh Copy()
        {
            Mesh mesh = new Mesh();
            mesh.name = name;
            mesh.m_vertices = (Vector3[])m_vertices.Clone();
            mesh.normals = normals;
            mesh.tangents = tangents;
            mesh.uv = uv;
            mesh.uv2 = uv2;
            mesh.colors = colors;
            mesh.colors32 = colors32;
            mesh.bounds = bounds;
            for (int i = 0; i < m_indices.Count; i++) mesh.SetIndices(m_indices[i], m_topologies[i], i);
            return mesh;
        }

        internal void CopyTo(Mesh mesh)
        {
            Mesh copy = Copy();
            mesh.m_vertices = copy.m_vertices;
            mesh.normals = copy.normals;
            mesh.tangents = copy.tangents;
            mesh.uv = copy.uv;
            mesh.uv2 = copy.uv2;
            mesh.colors = copy.colors;
            mesh.colors32 = copy.colors32;
            mesh.bounds = copy.bounds;
            mesh.m_indices = copy.m_indices;
            mesh.m_topologies = copy.m_topologies;
        }
    }
}
