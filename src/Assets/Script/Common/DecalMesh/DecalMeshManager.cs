/*
 * Loads a prebuilt mesh and a sparse grid of leaves over it from a binary asset, then builds decal
 * meshes from them. Load reads the header at byte 0, the vertices and indices at MeshOffset, and
 * the leaves at LeavesOffset. It then wraps the arrays in one shared CollectBox. RefreshDecal maps
 * the boundary's bounding box to grid cells and lets each present leaf add windings to the box. It
 * writes the gathered geometry into the target object's mesh and then advances the check key.
 */
using System.IO;
using UnityEngine;

namespace Assets.Script.Common.DecalMesh
{
    public static class DecalMeshManager
    {
        private static Vector3[] m_vertices;
        private static int[] m_indices;

        private static uint[] m_triangleUseKeys;

        private static Leaf[] m_leaves;
        private static Vector3 m_totalMin;
        private static Vector3 m_totalMax;
        private static Vector3 m_leafSize;
        private static int m_leafWidthCount;

        /// <summary>
        /// True once a leaf array has been read; Clear sets it back to false.
        /// </summary>
        public static bool Loaded { get { return m_leaves != null; } }

        private static CollectBox m_collectBox;
        private static uint m_currentCheckKey = 1;

        public static void Clear()
        {
            m_vertices = null;
            m_indices = null;
            m_triangleUseKeys = null;

            m_leaves = null;

            m_collectBox = null;
        }

        public static void Load(TextAsset asset)
        {
            // Keys restart at 1 while the new triangle key array is zero-filled, so no entry
            // equals the first key until it is written.
            m_currentCheckKey = 1;
            using (MemoryStream ms = new MemoryStream(asset.bytes))
            {
                BinaryReader reader = new BinaryReader(ms);
                var header = ReadHeader(reader);
                ReadReAlignMesh(reader, header);
                ReadQuadtree(reader, header);
                
                m_collectBox = new CollectBox(m_vertices, m_indices, m_triangleUseKeys);
            }
        }

        private static void ReadQuadtree(BinaryReader reader, DecalMeshHeader header)
        {
            // Leaf section layout: grid width, count of stored leaves, overall min and max, then
            // each leaf.
            reader.BaseStream.Position = header.LeavesOffset;

            m_leafWidthCount = reader.ReadInt32();
            int leafCount = reader.ReadInt32();

            m_totalMin = ReadVector3(reader);
            m_totalMax = ReadVector3(reader);

            // Only X and Z are split; every leaf spans the full Y range. For min x 0, max x 100
            // and a width count of 10, each leaf is 10 wide.
            m_leafSize = new Vector3(
                (m_totalMax.x - m_totalMin.x) / m_leafWidthCount,
                m_totalMax.y - m_totalMin.y,
                (m_totalMax.z - m_totalMin.z) / m_leafWidthCount);

            // Cells absent from the file stay null and are skipped when collecting.
            m_leaves = new Leaf[m_leafWidthCount * m_leafWidthCount];

            for (int i = 0; i < leafCount; i++)
            {
                var leaf = ReadLeaf(reader);
                // Each leaf goes to the slot given by its own stored index, so the file can list
                // leaves in any order.
                m_leaves[leaf.Index] = leaf;
            }
        }

        private static Leaf ReadLeaf(BinaryReader reader)
        {
            int leafIndex = reader.ReadInt32();
            int indexCount = reader.ReadInt32();

            // Bounds come from the cell, not the file: with leaf width 10 and cell x 3, min x is
            // totalMin.x + 30.
            var point = Point.FromLeafIndex(leafIndex, m_leafWidthCount);
            var offsetX = m_leafSize.x * point.x;
            var offsetZ = m_leafSize.z * point.z;

            var min = new Vector3(m_totalMin.x + offsetX, m_totalMin.y, m_totalMin.z + offsetZ);
            var max = min + m_leafSize;

            var indices = new int[indexCount];
            for (int i = 0; i < indexCount; i++)
                indices[i] = reader.ReadInt32();

            return new Leaf(leafIndex, min, max, indices);
        }

        private static void ReadReAlignMesh(BinaryReader reader, DecalMeshHeader header)
        {
            reader.BaseStream.Position = header.MeshOffset;

            int vertexCount = reader.ReadInt32();
            int indexCount = reader.ReadInt32();

            m_vertices = new Vector3[vertexCount];
            m_indices = new int[indexCount];
            // One key per triangle, taking the index count as a multiple of 3.
            m_triangleUseKeys = new uint[indexCount / 3];

            for (int i = 0; i < vertexCount; i++)
                m_vertices[i] = ReadVector3(reader);

            for (int i = 0; i < indexCount; i++)
                m_indices[i] = reader.ReadInt32();
        }

        private static Vector3 ReadVector3(BinaryReader reader)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Vector3(x, y, z);
        }

        private static DecalMeshHeader ReadHeader(BinaryReader reader)
        {
            reader.BaseStream.Position = 0;
            return new DecalMeshHeader(reader);
        }

        public static void RefreshDecal(IBoundary boundary, IBoundary uvBoundary, GameObject gameObject, bool cut = true)
        {
            if (!Loaded)
                return;

            var meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter == null)
                return;

            var mesh = meshFilter.mesh;
            if (mesh == null)
                return;

            m_collectBox.Init(boundary, uvBoundary, m_currentCheckKey);

            CollectDecalWinding(m_collectBox, cut);
            Vector3[] vertices;
            Vector2[] uvs;
            int[] indices;

            m_collectBox.GetDecalVerticesIndices(out vertices, out uvs, out indices);
            // Vertices are in the loaded mesh's coordinates, so the object is detached and given
            // an identity transform to show them where they are.
            gameObject.transform.parent = null;
            gameObject.transform.position = Vector3.zero;
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.SetIndices(indices, MeshTopology.Triangles, 0);
            // Every vertex gets white.
            Color[] colors = new Color[mesh.vertices.Length];
            for (int i = 0; i < colors.Length; ++i)
                colors[i] = Color.white;
            mesh.colors = colors;
            // The key advances only after a completed refresh; the early returns above leave it
            // unchanged.
            m_currentCheckKey++;
        }

        public static void RefreshDecalUV(IBoundary uvBoundary, GameObject gameObject)
        {
            // Unlike RefreshDecal, this needs no loaded data, since it reworks only the object's
            // own mesh.
            var meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter == null)
                return;

            var mesh = meshFilter.mesh;
            if (mesh == null)
                return;

            // The arrays are copied out first because Clear discards the mesh data.
            var vertices = mesh.vertices;
            var uvs = mesh.uv;
            var colors = mesh.colors;
            var indices = mesh.GetIndices(0);

            mesh.Clear();

            // Only the UVs are recomputed, each from its vertex position through uvBoundary;
            // positions, colors and indices go back unchanged.
            for (int i = 0; i < uvs.Length; i++)
                uvs[i] = uvBoundary.GetTexUV(vertices[i]);

            // Vertices are set before uv because Unity rejects a uv array whose length differs
            // from the current vertex count.
            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.colors = colors;
            mesh.SetIndices(indices, MeshTopology.Triangles, 0);
        }

        private static void CollectDecalWinding(CollectBox collectBox, bool cut)
        {
            Vector3 min, max;
            collectBox.Boundary.GetMinMax(out min, out max);

            // The corners of the bounding box give the first and last columns and rows to visit,
            // both inclusive.
            var p1 = ConvertLeafPoint(min);
            var p2 = ConvertLeafPoint(max);

            for (int z = p1.z; z <= p2.z; z++)
            {
                for (int x = p1.x; x <= p2.x; x++)
                {
                    var point = new Point(x, z);
                    var leafIndex = point.ToLeafIndex(m_leafWidthCount);
                    // Cells whose linear index falls outside the leaf array are skipped.
                    if (leafIndex < 0 || leafIndex >= m_leaves.Length)
                        continue;

                    if (m_leaves[leafIndex] == null)
                        continue;

                    m_leaves[leafIndex].CollectDecalWinding(collectBox, cut);
                }
            }
        }

        /// <summary>
        /// Floor sends positions below totalMin negative. With min 0 and width 10, x 25 gives
        /// column 2 and x -5 gives -1.
        /// </summary>
        private static Point ConvertLeafPoint(Vector3 position)
        {
            return new Point(
                Mathf.FloorToInt((position.x - m_totalMin.x) / m_leafSize.x),
                Mathf.FloorToInt((position.z - m_totalMin.z) / m_leafSize.z));
        }
    }
}
