/*
 * Gathers clipped decal geometry for one refresh. Init sets the boundaries and check key and
 * rewinds the winding pool. Callers take a pooled Winding with NewWinding and commit it with
 * PushNewWinding. GetDecalVerticesIndices then has each committed winding append to buffers and
 * copies them out. The output buffers and checker dictionaries are static, so every instance
 * shares them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Common.DecalMesh
{
    public class CollectBox
    {
        public readonly Vector3[] Vertices;
        public readonly int[] Indices;
        /// <summary>
        /// One entry per source triangle (Indices.Length / 3 as DecalMeshManager builds it), held
        /// by reference.
        /// </summary>
        public readonly uint[] TriangleUseKeys;

        public IBoundary Boundary;
        public IBoundary UvBoundary;
        public uint CurrentCheckKey;

        public readonly List<Vector3> CutVertices;

        private readonly Winding[] m_decalWindings;

        private int m_decalWindingCount;

        public CollectBox(Vector3[] vertices, int[] indices, uint[] triangleUseKeys)
        {
            Vertices = vertices;
            Indices = indices;
            TriangleUseKeys = triangleUseKeys;

            // A fixed pool of 1000 windings built once and reused on every refresh.
            m_decalWindings = new Winding[1000];
            for (int i = 0; i < m_decalWindings.Length; i++)
                m_decalWindings[i] = new Winding(this);
            m_decalWindingCount = 0;

            CutVertices = new List<Vector3>();
        }

        private static readonly List<Vector3> g_decalVertexBuffer = new List<Vector3>();
        private static readonly List<Vector2> g_decalUvBuffer = new List<Vector2>();
        private static readonly List<int> g_decalIndexBuffer = new List<int>();

        private static readonly Dictionary<int, int> m_noCutChecker = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> m_cutChecker = new Dictionary<int, int>();

        /// <summary>
        /// Returns the next free slot without claiming it; until PushNewWinding advances the count,
        /// the same object comes back, so a filled but unpushed winding is overwritten.
        /// </summary>
        public Winding NewWinding()
        {
            return m_decalWindings[m_decalWindingCount];
        }

        public void PushNewWinding()
        {
            m_decalWindingCount++;
        }

        public void Init(IBoundary boundary, IBoundary uvBoundary, uint currentCheckKey)
        {
            Boundary = boundary;
            UvBoundary = uvBoundary;
            CurrentCheckKey = currentCheckKey;

            m_decalWindingCount = 0;
            CutVertices.Clear();
        }

        public void GetDecalVerticesIndices(out Vector3[] vertices, out Vector2[] uvs, out int[] indices)
        {
            // Both checkers are cleared once per call and handed to every winding in turn, so
            // entries made by one winding are seen by later ones in the same call.
            m_noCutChecker.Clear();
            m_cutChecker.Clear();

            g_decalVertexBuffer.Clear();
            g_decalUvBuffer.Clear();
            g_decalIndexBuffer.Clear();

            for (int i = 0; i < m_decalWindingCount; i++)
            {
                var winding = m_decalWindings[i];

                winding.FillDecalBuffer(
                    m_noCutChecker,
                    m_cutChecker,
                    g_decalVertexBuffer,
                    g_decalUvBuffer,
                    g_decalIndexBuffer);
            }

            // ToArray copies, so the results stay valid after the next call clears the static
            // buffers.
            vertices = g_decalVertexBuffer.ToArray();
            uvs = g_decalUvBuffer.ToArray();
            indices = g_decalIndexBuffer.ToArray();
        }
    }
}
