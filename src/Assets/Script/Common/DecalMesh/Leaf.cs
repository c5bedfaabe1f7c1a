using UnityEngine;

namespace Assets.Script.Common.DecalMesh
{
    /// <summary>
    /// Quad tree에서 가지들이 갖는 Leaf
    /// </summary>
    public class Leaf
    {
        public readonly int Index;

        private readonly AABB m_aabb;

        /// <summary>
        /// Leaf에 속하는 삼각형 ID
        /// </summary>
        public int[] TriangleIndices;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index">Quad tree leaf index</param>
        /// <param name="_min">Leaf min position</param>
        /// <param name="_max">Leaf max position</param>
        /// <param name="triangleIndices">Leaf에 속하는 삼각형 ID</param>
        public Leaf(int index, Vector3 _min, Vector3 _max, int[] triangleIndices)
        {
            Index = index;
            m_aabb = new AABB(_min, _max);
            TriangleIndices = triangleIndices;
        }

        static readonly int[] g_index3 = new int[3];

        /// <summary>
        /// Decal에 겹치는 Winding을 추출
        /// </summary>
        /// <param name="collectBox">수집할 메쉬 그룹 정보</param>
        /// <param name="cut">Decal에 겹치되 이미 겹쳐진 윈딩을 잘라낼지 결정</param>
        public void CollectDecalWinding(CollectBox collectBox, bool cut)
        {
            // If the leaf box does not touch the decal box, all of its triangles are skipped.
            if (m_aabb.Intersect(collectBox.Boundary) == false)
            {
                return;
            }

            foreach (var triangleIndex in TriangleIndices)
            {
                CollectTriangle(collectBox.Boundary, collectBox, triangleIndex, cut);
            }
        }

        /// <summary>
        /// 삼각형을 Decal에 겹침을 판정하고 만약 겹치면 Winding으로 추가
        /// </summary>
        /// <param name="boundary">Decal의 범위</param>
        /// <param name="collectBox">수집할 메쉬 그룹 정보</param>
        /// <param name="triangleIndex">판정하고자 하는 삼각형</param>
        /// <param name="cut">Decal에 겹치되 이미 겹쳐진 윈딩을 잘라낼지 결정</param>
        private void CollectTriangle(IBoundary boundary, CollectBox collectBox
            , int triangleIndex, bool cut)
        {
            // 이 체크는 중복된 연산을 방지하기 위한 체크
            // 하나의 삼각형은 Decal 내에서 한 개의 윈딩만 생성되어야 하는데
            // Leaf마다 체크하면 여러 개가 생성될 수 있으므로 체크가 필요
            if (collectBox.TriangleUseKeys[triangleIndex] == collectBox.CurrentCheckKey)
            {
                return;
            }
            // The stamp is compared with CurrentCheckKey, so a triangle shared by several leaves
            // is handled only once per collection pass.
            collectBox.TriangleUseKeys[triangleIndex] = collectBox.CurrentCheckKey;

            for (int i = 0; i < 3; ++i)
            {
                // g_index3 is one static buffer shared by every leaf, so this method must not be
                // called again before it finishes.
                g_index3[i] = collectBox.Indices[triangleIndex * 3 + i];
            }

            // NOTE : 삼각형과 decal AABB 평면과 겹침 체크
            TriangleUtil.Intersect intersect = boundary.IntersectTriangle2(collectBox.Vertices
                , g_index3[0], g_index3[1], g_index3[2]);

            // NOTE : 삼각형과 decal AABB 평면과 겹치지 않음
            if (intersect == TriangleUtil.Intersect.Outside)
            {
                return;
            }

            // NOTE : 삼각형을 윈딩(Winding) 변형
            Winding winding = collectBox.NewWinding();
            winding.Init(g_index3[0], g_index3[1], g_index3[2]);

            // NOTE : Decal AABB의 평면을 넘어가는 면을 자름
            if (cut && intersect != TriangleUtil.Intersect.Inside)
            {
                for (int planeOrder = 0; planeOrder < 6; ++planeOrder)
                {
                    if (false == TriangleUtil.IsIntersectPlane(intersect, planeOrder))
                    {
                        continue;
                    }

                    winding.Cut(boundary, planeOrder);

                    // 윈딩이 잘리고 공간이 없으면 잘림 체크를 종료
                    if (false == winding.HasSpace)
                    {
                        break;
                    }
                }
            }

            // NOTE : 공간이 남아있으면 저장
            if (winding.HasSpace == false)
            {
                // 잘릴 때 완전 잘린 삼각형
                return;
            }
            // The winding is committed only when at least three corners remain.
            collectBox.PushNewWinding();
        }
    }
}
