/*
 * One cross-section of the trail: a line of vertices laid along the given control points, with
 * extra vertices interpolated between each pair. It also holds a matching UV array and an expiry
 * time of creation plus remain time. UpdateUV sets U for the whole line and spreads V along it.
 * IsDead reports expiry.
 */
using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
    /// <summary>
    /// Trailの1本
    /// </summary>
    public class TrailSegment
    {
        private readonly Vector3[] m_positions;
        private readonly Vector2[] m_uvs;

        private readonly int m_segmentVertexCount;
        private readonly float m_endTime;

        public TrailSegment(Vector3[] controlPoints, float createdTime, float remainTime, int additionalVertexCount, int segmentVertexCount)
        {
            m_segmentVertexCount = segmentVertexCount;
            m_endTime = createdTime + remainTime;
            
            m_positions = new Vector3[m_segmentVertexCount];
            m_uvs = new Vector2[m_segmentVertexCount];

            InitPosition(controlPoints, additionalVertexCount);
        }

        public Vector3[] Positions{
            get { return m_positions; }
        }

        public Vector2[] UVs{
            get { return m_uvs; }
        }

        private void InitPosition(Vector3[] controlPoints, int additionalVertexCount) // Posをあらかじめ, もらったコントロールポイントから適当にセットしておく
        {
            // Example with additionalVertexCount 2 (step 3): i=0 gives cp0, i=1 is one third of
            // the way to cp1, i=2 is two thirds, and i=3 gives cp1. segmentVertexCount must equal
            // (points−1)·step+1, so the last vertex lands on the final control point and endIndex
            // stays in range.
            int jointPerControlpoint = additionalVertexCount + 1;
            for (int i = 0; i < m_segmentVertexCount; i++)
            {
                int controlInnerIndex = i % jointPerControlpoint;
                int startIndex = i / jointPerControlpoint; 
                int endIndex = startIndex + 1;

                if (controlInnerIndex == 0)
                {
                    m_positions[i] = controlPoints[startIndex];
                }
                else
                {
                    float pos = (float)controlInnerIndex / jointPerControlpoint;
                    m_positions[i] = Vector3.Lerp(controlPoints[startIndex], controlPoints[endIndex], pos);
                }
            }
        }

        public void UpdateUV(float weight)
        {
            // U is the segment's position along the trail, shared by all of its vertices.
            float posU = weight;

            for (int i = 0; i < m_segmentVertexCount; i++)
            {
                // V runs from 0 at the first vertex to 1 at the last. With 4 vertices it is 0,
                // 1/3, 2/3 and 1.
                float posV = (float)i / (m_segmentVertexCount - 1);
                m_uvs[i] = new Vector2(posU, posV);
            }
        }

        public bool IsDead(float currentTime)
        {
            // A segment is dead only once the current time is strictly past its end time.
            return m_endTime < currentTime;
        }
    }
}
