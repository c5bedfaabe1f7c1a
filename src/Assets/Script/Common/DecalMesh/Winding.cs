using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Common.DecalMesh
{
    /// <summary>
    /// Decal에 겹친 정보(윈딩:다각형 윤곽부분, 어라운드:다각형 둘레 부분)
    /// </summary>
#pragma warning disable 660,661
    public struct Winding
#pragma warning restore 660,661
    {
        /// <summary>
        /// 평면 거리 판정 허용 오차
        /// </summary>
        private const float CutEpsilon = 1 / 128.0f;

        private readonly CollectBox m_collectBox;

        /// <summary>
        /// 인덱스 Flip과 메모리 공유를 지원하는 클래스
        /// 어라운드를 잘라낼 때 잘라낼 면에 의해 생성되는 인덱스는 늘 최대 2개가 되기 때문에
        /// 인덱스 큐를 통해 가비지 생산을 최소화
        /// </summary>
        private readonly IndexFlipper m_indexFlipper;

        /// <summary>
        /// Collect-box에 의해 생성되는 하나의 윈딩
        /// </summary>
        /// <param name="collectBox">수집할 메쉬 그룹 정보</param>
        public Winding(CollectBox collectBox)
        {
            m_collectBox = collectBox;
            m_indexFlipper = new IndexFlipper();
        }

        /// <summary>
        /// Winding index 초기화
        /// </summary>
        /// <param name="noCutVertIndex0">삼각형 정점0</param>
        /// <param name="noCutVertIndex1">삼각형 정점1</param>
        /// <param name="noCutVertIndex2">삼각형 정점2</param>
        public void Init(
            int noCutVertIndex0,
            int noCutVertIndex1,
            int noCutVertIndex2)
        {
            m_indexFlipper.Add(new Index(false, noCutVertIndex0));
            m_indexFlipper.Add(new Index(false, noCutVertIndex1));
            m_indexFlipper.Add(new Index(false, noCutVertIndex2));
            m_indexFlipper.Flip();
        }

        /// <summary>
        /// Winding에 꼭지점이 3개 이상 남아있는지 여부
        /// </summary>
        public bool HasSpace { get { return m_indexFlipper.Count >= 3; } }

        /// <summary>
        /// 월드 평면을 기준으로 면을 자른다
        /// </summary>
        /// <param name="boundary">Decal의 범위</param>
        /// <param name="planeOrder">자를 평면 순서</param>
        public void Cut(IBoundary boundary, int planeOrder)
        {
            // This is one pass of polygon clipping. Corners at or above -CutEpsilon are kept, and
            // each edge that crosses the plane adds an interpolated point into the back buffer.
            Vector3 currentVertex = GetVertex(0);
            float currentDistance;
            currentDistance = boundary.GetDistanceWithPlane(planeOrder, currentVertex);

            for (int i = 0; i < m_indexFlipper.Count; ++i)
            {
                int nextIndex = (i + 1) % m_indexFlipper.Count;
                Vector3 nextVertex = GetVertex(nextIndex);
                float nextDistance;
                nextDistance = boundary.GetDistanceWithPlane(planeOrder, nextVertex);

                // NOTE : https://www.flipcode.com/archives/Covex_Clipper.shtml
                if (currentDistance >= -CutEpsilon)
                {
                    // Flip 되기 전의 Indices로 인덱스만 다시 Flip에 추가하면 복사가 발생됨
                    m_indexFlipper.Add(m_indexFlipper.Get(i));

                    if (nextDistance < -CutEpsilon)
                    {
                        // Clip the edge
                        float f = currentDistance / (currentDistance - nextDistance);
                        AddCutVertex(f, currentVertex, nextVertex);
                    }
                }
                else if (nextDistance >= -CutEpsilon)
                {
                    // Clip the edge
                    float f = (-currentDistance) / ((-currentDistance) + (nextDistance));
                    AddCutVertex(f, currentVertex, nextVertex);
                }
                currentVertex = nextVertex;
                currentDistance = nextDistance;
            }
            // The Flip makes the newly built list current and clears the old one so the next cut
            // can reuse it.
            m_indexFlipper.Flip();
        }

        /// <summary>
        /// 자른 면에 새로운 정점을 추가
        /// </summary>
        /// <param name="f">정점을 보간할 값</param>
        /// <param name="currentVertex">현재 정점</param>
        /// <param name="nextVertex">다음 정점</param>
        private void AddCutVertex(float f, Vector3 currentVertex, Vector3 nextVertex)
        {
            Vector3 cutVertex = Vector3.Lerp(currentVertex, nextVertex, f);

            Index index = GetCutIndex(cutVertex);
            m_indexFlipper.Add(index);
        }


        /// <summary>
        /// 주어진 정점에 대한 인덱서를 반환
        /// </summary>
        /// <param name="cutVertex">검색될 정점</param>
        /// <returns>주어진 정점에 대한 인덱서</returns>
        private Index GetCutIndex(Vector3 cutVertex)
        {
            // 기존에 생성된 정점이 형제 Winding에 의해 만들어진건지 검색
            for (int i = 0; i < m_collectBox.CutVertices.Count; i++)
            {
                float dist = Vector3.Magnitude(m_collectBox.CutVertices[i] - cutVertex);
                // Cut points within 1/4096 of an existing one reuse its index, so neighbouring
                // windings share vertices at a cut edge.
                if (dist < 1 / 4096.0f)
                {
                    return new Index(true, i);
                }
            }

            // 기존에 생성된 정점이 없었다면 새로 추가된 인덱스를 생성 후 반환
            int index = m_collectBox.CutVertices.Count;
            m_collectBox.CutVertices.Add(cutVertex);
            return new Index(true, index);
        }

        /// <summary>
        /// 인덱스에 해당하는 꼭지점을 반환
        /// </summary>
        /// <param name="order">인덱스 번째 꼭지점</param>
        /// <returns>인덱스에 해당하는 꼭지점</returns>
        private Vector3 GetVertex(int order)
        {
            var index = m_indexFlipper.Get(order);
            if (index.IsCutVertex)
            {
                return m_collectBox.CutVertices[index.VertexIndex];
            }
            return m_collectBox.Vertices[index.VertexIndex];
        }

        /// <summary>
        /// Decal 메쉬 정보를 채움
        /// </summary>
        /// <param name="cutChecker">잘린 정점 dictionary</param>
        /// <param name="noCutChecker">잘리지 않은 정점 dictionary</param>
        /// <param name="decalVertBuffer">Decal에 추가할 정점 버퍼</param>
        /// <param name="decalUvBuffer">Decal에 추가할 UV 버퍼</param>
        /// <param name="decalIndexBuffer">Decal에 추가할 삼각형 ID 버퍼</param>
        public void FillDecalBuffer(
            Dictionary<int, int> cutChecker
            , Dictionary<int, int> noCutChecker
            , List<Vector3> decalVertBuffer
            , List<Vector2> decalUvBuffer
            , List<int> decalIndexBuffer)
        {
            // Decal vertex indices for this winding are collected first, then split into
            // triangles.
            List<int> decalVertIndices = new List<int>();

            for (int i = 0; i < m_indexFlipper.Count; ++i)
            {
                var index = m_indexFlipper.Get(i);
                int decalVertexIndex = GetDecalVertexIndex(index, cutChecker, noCutChecker, decalVertBuffer, decalUvBuffer);
                decalVertIndices.Add(decalVertexIndex);
            }

            WindingToTriangleIndex(decalVertIndices, decalIndexBuffer);
        }

        /// <summary>
        /// 삼각형 정점 정보를 버퍼에 채움
        /// </summary>
        /// <param name="windingVertIndices">만들어진 Decal 메쉬의 윈딩 정보</param>
        /// <param name="triangleVertIndices">Decal 삼각형 ID 정보를 갖는 버퍼</param>
        private static void WindingToTriangleIndex(List<int> windingVertIndices, List<int> triangleVertIndices)
        {
            // NOTE : 이 알고리즘은 만들어진 도형의 꼭지점 인덱스(윈딩)를 받아 삼각형의 정점 인덱스(트라이앵글)에 
            // 어떤 순서로 넣으면 그려지는지 가르쳐 준다. OpenGL에서는 플레인(삼각 팬)모드로 그림을 그릴 때 삼각형을 첫번째 꼭지점을 기준으로 다른 두 점의 조합으로 만든다.
            for (int i = 1; i + 1 < windingVertIndices.Count; ++i)
            {
                triangleVertIndices.Add(windingVertIndices[0]);
                triangleVertIndices.Add(windingVertIndices[i]);
                triangleVertIndices.Add(windingVertIndices[i + 1]);
            }
        }

        /// <summary>
        /// Decal 정점 인덱스를 채움
        /// </summary>
        /// <param name="index">Winding 정점 인덱스를 가리키는 인덱서</param>
        /// <param name="cutChecker">잘린 정점의 Decal 정점 인덱스를 검사할 dictionary</param>
        /// <param name="noCutChecker">잘리지 않은 정점의 Decal 정점 인덱스를 검사할 dictionary</param>
        /// <param name="decalVertBuffer">정점 버퍼</param>
        /// <param name="decalUvBuffer">Uv 버퍼</param>
        /// <returns>Decal 정점 인덱스</returns>
        private int GetDecalVertexIndex(
            Index index,
            Dictionary<int, int> cutChecker,
            Dictionary<int, int> noCutChecker,
            List<Vector3> decalVertBuffer,
            List<Vector2> decalUvBuffer)
        {
            int decalVertexIndex;
            // Cut points and original mesh vertices are counted in separate index ranges, so each
            // kind needs its own map to the decal vertex it already has.
            if (index.IsCutVertex)
            {
                if (!cutChecker.TryGetValue(index.VertexIndex, out decalVertexIndex))
                {
                    decalVertexIndex = decalVertBuffer.Count;
                    Vector3 vertex = m_collectBox.CutVertices[index.VertexIndex];
                    Vector2 uv = CalcUV(vertex);
                    decalVertBuffer.Add(vertex);
                    decalUvBuffer.Add(uv);
                    cutChecker.Add(index.VertexIndex, decalVertexIndex);
                }
            }
            else
            {
                if (!noCutChecker.TryGetValue(index.VertexIndex, out decalVertexIndex))
                {
                    decalVertexIndex = decalVertBuffer.Count;
                    Vector3 vertex = m_collectBox.Vertices[index.VertexIndex];
                    Vector2 uv = CalcUV(vertex);
                    decalVertBuffer.Add(vertex);
                    decalUvBuffer.Add(uv);
                    noCutChecker.Add(index.VertexIndex, decalVertexIndex);
                }
            }
            return decalVertexIndex;
        }

        /// <summary>
        /// Uv를 계산해서 반환
        /// </summary>
        /// <param name="vertex">Uv를 계산할 정점</param>
        /// <returns>정점에 대한 Uv</returns>
        private Vector2 CalcUV(Vector3 vertex)
        {
            return m_collectBox.UvBoundary.GetTexUV(vertex);
        }

        /// <summary>
        /// Winding에서 삼각형에 속한 정점의 인덱스를 찾기 위한 구조체
        /// 이 구조체를 쓰는 목적은 메모리 복사 최소화
        /// </summary>
        private struct Index
        {
            /// <summary>
            /// 잘린 정점인지 여부
            /// </summary>
            public readonly bool IsCutVertex;

            /// <summary>
            /// Winding의 인덱스
            /// </summary>
            public readonly int VertexIndex;


            /// <summary>
            /// 인덱서
            /// </summary>
            /// <param name="isCutVertex">양쪽에 걸친 정점인지 여부</param>
            /// <param name="vertexIndex">정점 인덱스</param>
            public Index(bool isCutVertex, int vertexIndex)
            {
                IsCutVertex = isCutVertex;
                VertexIndex = vertexIndex;
            }
        }

        /// <summary>
        /// 두 개의 인덱스 버퍼를 번갈아 사용하며 다각형의 인덱스를 관리
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private class IndexFlipper
        {
            private readonly Index[] m_indicesFirst;
            private readonly Index[] m_indicesSecond;

            private int m_indexCountFirst;
            private int m_indexCountSecond;

            private bool m_frontIsFirst;

            public IndexFlipper()
            {
                // Each buffer holds 30 entries. Add does not check the size, so a winding must
                // never have more corners than that.
                m_indicesFirst = new Index[10 * 3]; // 1 polygon -> 10 vertex (meaningful)
                m_indicesSecond = new Index[10 * 3];

                m_indexCountFirst = 0;
                m_indexCountSecond = 0;

                m_frontIsFirst = true;
            }

            public void Add(Index index)
            {
                if (m_frontIsFirst)
                {
                    // Add always writes to the back buffer, while Get and Count read the front
                    // one. This lets Cut read the old polygon while it builds the new one.
                    m_indicesSecond[m_indexCountSecond++] = index;
                }
                else
                {
                    m_indicesFirst[m_indexCountFirst++] = index;
                }
            }

            public Index Get(int i)
            {
                return m_frontIsFirst ? m_indicesFirst[i] : m_indicesSecond[i];
            }

            public void Flip()
            {
                m_frontIsFirst = !m_frontIsFirst;

                if (m_frontIsFirst)
                {
                    m_indexCountSecond = 0;
                }
                else
                {
                    m_indexCountFirst = 0;
                }
            }

            /// <summary>
            /// 다각형을 만드는 인덱스의 수
            /// </summary>
            public int Count
            {
                get { return m_frontIsFirst ? m_indexCountFirst : m_indexCountSecond; }
            }
        }
    }
}
