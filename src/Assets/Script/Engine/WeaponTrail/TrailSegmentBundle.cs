/*
 * Builds one trail mesh from many TrailSegments. Segments sit in three FIFO queues. Members are
 * committed. Semi-members come from the recorder span at slot 1 and interns from the span at slot
 * 2. UpdateInternAndSemiMember rebuilds both of those queues, and PromoteSemiMemberToMember moves
 * the semi-members into members. Update drops expired segments from each queue's front and
 * reassigns U across all segments in member, semi, intern order. The append methods emit vertices,
 * UVs, colours and triangle indices in that same order. DeathSentence starts a fade that lowers
 * alpha, stops new spawning and finally makes IsDead true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
    /// <summary>
    /// TrailSegmentをまとめる、Trailの指揮官クラス
    /// 軌跡が新規に生成される、焼ききれる(死)など大まかめな管理をしているクラス 
    /// </summary>
    public class TrailSegmentBundle
    {
        #region メンバ変数

        private readonly float m_tracingTime;
        private readonly float m_fadeoutTime;
        private readonly int m_controlPointCount;
        /// <summary>
        /// Extra vertices inserted between each neighbouring pair of control points.
        /// </summary>
        private readonly int m_jointcountBetweenControlpoint;
        /// <summary>
        /// Number of segments spawned per unit of distance a span covers.
        /// </summary>
        private readonly int m_subdivisionPerMeter;

        /// <summary>
        /// 各要素
        /// </summary>
        private readonly Queue<TrailSegment> m_memberSegments = new Queue<TrailSegment>();
        /// <summary>
        /// Segments from the span 1→2. They are rebuilt on every UpdateInternAndSemiMember unless
        /// promoted first.
        /// </summary>
        private readonly Queue<TrailSegment> m_semiMemberSgements = new Queue<TrailSegment>();
        /// <summary>
        /// Segments from the newest span 2→3, which still follows the live slot. They are always
        /// discarded and rebuilt.
        /// </summary>
        private readonly Queue<TrailSegment> m_internSegments = new Queue<TrailSegment>();



        /// <summary>
        /// Holds -1 until DeathSentence runs. IsDead and Alpha both treat -1 as "no fade
        /// scheduled".
        /// </summary>
        private float m_revisedEndTime; // 本来の死亡時間

        private bool m_isDeathSentence; // 死の宣告
        private float m_deathSentenceTime; // 死の宣告を受けた時間

        private float m_currentTimeForAlpha; // 縦線の死亡進行度は、現在時刻とm_revisedEndTimeの計算で、動的に算出しているためそのための情報
        #endregion メンバ変数

        public TrailSegmentBundle(float tracingTime, float fadeoutTime,
            int controlPointCount, int jointcountBetweenControlpoint, int subdivisionPerMeter)
        {
            m_tracingTime = tracingTime;
            m_fadeoutTime = fadeoutTime;
            m_controlPointCount = controlPointCount;
            m_jointcountBetweenControlpoint = jointcountBetweenControlpoint;
            m_subdivisionPerMeter = subdivisionPerMeter;

            m_revisedEndTime = -1;
        }
        
        /// <summary>
        /// Indexを入れ込む
        /// </summary>
        /// <param name="indices"></param>
        /// <param name="vertexCount"></param>
        /// <returns>正常にIndexがセットされたか</returns>
        public bool AppendIndices(List<int> indices, int vertexCount)
        {
            // With a single segment the count is 0 and nothing is appended.
            int indexCount = GetIndexCount();
            if (indexCount == 0)
            {
                return false;
            }

            // vertexCount is the number of vertices already in the caller's list, so these indices
            // point at this bundle's vertices appended after them. Segment k starts at vertexCount
            // + k·SegmentVertexCount.
            int currentIndex = vertexCount;
            for (int i = 0; i < SegmentCount - 1; i++)
            {
                // For each j, the quad between vertices j−1 and j on neighbouring segments i and
                // i+1 is split into two triangles.
                int c0Index = currentIndex + (i + 0) * SegmentVertexCount;
                int c1Index = currentIndex + (i + 1) * SegmentVertexCount;
                int prevIndex = c0Index;
                int nextIndex = c1Index;

                for (int j = 0; j < SegmentVertexCount; j++)
                {
                    // The ushort casts keep only the low 16 bits, so these values wrap once an
                    // index passes 65535.
                    ushort cyu0Index = (ushort)(c0Index + j);
                    ushort cyu1Index = (ushort)(c1Index + j);

                    indices.Add(prevIndex);
                    indices.Add(nextIndex);
                    indices.Add(cyu0Index);

                    indices.Add(nextIndex);
                    indices.Add(cyu1Index);
                    indices.Add(cyu0Index);

                    prevIndex = cyu0Index;
                    nextIndex = cyu1Index;
                }
            }
            return true;
        }

        public void AppendStripVertices(List<Vector3> vertices, List<Vector2> uvs, List<Color> colors)
        {
            // Vertices are emitted in enumerator order, which matches the layout AppendIndices
            // assumes.
            foreach (TrailSegment segment in GetSegmentEnumerator())
            {
                vertices.AddRange(segment.Positions);
                uvs.AddRange(segment.UVs);
            }
            FillColors(colors);
        }

        private void FillColors(List<Color> colors)
        {
            int count = GetVertexCount();
            // One colour per vertex, all white with the bundle's current fade alpha.
            colors.AddRange(Enumerable.Repeat(new Color(1f, 1f, 1f, Alpha), count));
        }

        public int GetIndexCount()
        {
            // Example with 3 segments of 5 vertices: 2 parts × 10 plus 1 × 2 gives 22.
            int trianglePart = SegmentCount - 1;
            int triangleFragmentPerPart = (SegmentVertexCount * 2);
            int fragmentBetweenParts = Mathf.Max(0, trianglePart - 1);

            return trianglePart*triangleFragmentPerPart + fragmentBetweenParts * 2;
        }

        public int GetVertexCount()
        {
            return SegmentCount * SegmentVertexCount;
        }

        #region spawn

        public void UpdateInternAndSemiMember(TrailPositionRecorder trailPositionRecorder)
        {
            // Both transient queues are emptied first, so only members survive between calls.
            m_internSegments.Clear();
            m_semiMemberSgements.Clear();
            AddSegments(trailPositionRecorder, TrailPositionRecorder.CurvetStartIndex, m_semiMemberSgements);
            AddSegments(trailPositionRecorder, TrailPositionRecorder.CurveEndIndex, m_internSegments);
        }

        public void PromoteSemiMemberToMember()
        {
            PromoteToMember(m_semiMemberSgements);
        }

        private void PromoteToMember(Queue<TrailSegment> segmentQueue)
        {
            foreach (var semiSegment in segmentQueue)
            {
                m_memberSegments.Enqueue(semiSegment);
            }
            segmentQueue.Clear();
        }

        private void AddSegments(TrailPositionRecorder trailPositionRecorder, int startIndex, Queue<TrailSegment> segmentQueue)
        {
            float dist = trailPositionRecorder.GetDist(startIndex);
            if (IsSameSegment(dist))
            {
                return;
            }

            // Example: a distance of 0.35 at 10 per unit gives ceil(3.5)=4 segments, at fractions
            // 0.25, 0.5, 0.75 and 1.0. Fraction 0 is skipped because it is the previous span's
            // fraction 1.
            int count = (int)Mathf.Ceil(dist * m_subdivisionPerMeter);
            for (var i = 0; i < count; i++)
            {
                float fraction = (float)(i + 1) / count;
                // Sampling stops at the first segment refused by the death check. While slot times
                // rise, later fractions would be refused too.
                if (!PushSegment(trailPositionRecorder, startIndex, fraction, segmentQueue))
                {
                    break;
                }
            }
        }

        private bool PushSegment(TrailPositionRecorder trailPositionRecorder, int startIndex, float weight, Queue<TrailSegment> segmentQueue)
        {
            // The segment's birth time is interpolated between the span's slot times, and it then
            // lives for m_tracingTime.
            float time = trailPositionRecorder.GetTime(startIndex, weight);
            if (IsDeathSentenceAfterTime(time))
            {
                return false;
            }

            Vector3[] controlPoints;
            trailPositionRecorder.GetCurvePoints(startIndex, weight, out controlPoints);

            var segment = 
                new TrailSegment(controlPoints, time, m_tracingTime, 
                    m_jointcountBetweenControlpoint, SegmentVertexCount);
            // Order within the queue follows rising fraction, which keeps RemoveDeadSegments'
            // front-first scan valid as long as times increase.
            segmentQueue.Enqueue(segment);
            return true;
        }

        private int SegmentVertexCount {
            // Example: 3 control points with 2 joints between each gives 3 + 2·2 = 7 vertices.
            get { return m_controlPointCount + (m_controlPointCount - 1)*m_jointcountBetweenControlpoint; }
        }

        private static bool IsSameSegment(float distance)
        {
            // Spans shorter than 0.001 add no segments.
            return distance < 0.001f;
        }

        #endregion

        #region core

        /// <summary>
        /// 毎フレーム呼ばれる更新処理
        /// </summary>
        /// <param name="currentTime"></param>
        public void Update(float currentTime)
        {
            // Stored here because Alpha is read later, when the colours are filled.
            m_currentTimeForAlpha = currentTime;

            RemoveDeadSegments(currentTime);
            UpdateUV();
        }

        private void UpdateUV()
        {
            var index = 0;
            foreach (var segment in GetSegmentEnumerator())
            {
                // U runs from 0 at the oldest member to 1 at the newest intern. With 5 segments it
                // is 0, 0.25, 0.5, 0.75 and 1.
                var weight = (float) index/(SegmentCount - 1);
                segment.UpdateUV(weight);
                index++;
            }
        }

        private void RemoveDeadSegments(float currentTime)
        {
            // Each queue is trimmed only from the front and stops at the first live segment, so an
            // expired segment behind a live one stays until its predecessors go.
            while (m_memberSegments.Count > 0)
            {
                TrailSegment segment = m_memberSegments.Peek(); // 先頭から見て
                if (!segment.IsDead(currentTime))
                {
                    break;
                }
                m_memberSegments.Dequeue(); // ばっさり切る 先頭から、だからFIFOのQueue使ってる
            }

            while (m_semiMemberSgements.Count > 0)
            {
                TrailSegment segment = m_semiMemberSgements.Peek(); // 先頭から見て
                if (!segment.IsDead(currentTime))
                {
                    break;
                }
                m_semiMemberSgements.Dequeue(); // ばっさり切る 先頭から、だからFIFOのQueue使ってる
            }

            while (m_internSegments.Count > 0)
            {
                TrailSegment segment = m_internSegments.Peek(); // 先頭から見て
                if (!segment.IsDead(currentTime))
                {
                    break;
                }
                m_internSegments.Dequeue(); // ばっさり切る 先頭から、だからFIFOのQueue使ってる
            }
        }

        private int SegmentCount
        {
            get { return m_memberSegments.Count + m_semiMemberSgements.Count + m_internSegments.Count; }
        }
        #endregion

        #region enumerator

        private IEnumerable<TrailSegment> GetSegmentEnumerator()
        {
            foreach (var member in m_memberSegments)
            {
                yield return member;
            }

            foreach (var semiMember in m_semiMemberSgements)
            {
                yield return semiMember;
            }

            foreach (var intern in m_internSegments)
            {
                yield return intern;
            }
        }
        

        #endregion

        #region death

        public void DeathSentence(float currentTime)
        {
            // Only the first call counts, so repeated calls can't push the fade end further out.
            if (m_isDeathSentence)
            {
                return;
            }
                
            m_revisedEndTime = currentTime + m_fadeoutTime;

            m_isDeathSentence = true;
            m_deathSentenceTime = currentTime;
        }

        public bool IsDead(float currentTime)
        {
            if (m_revisedEndTime == -1)
            {
                return false;
            }
            // IsDead becomes true once the fade end time is reached.
            return m_revisedEndTime <= currentTime;
        }

        private bool IsDeathSentenceAfterTime(float time)
        {
            if (!m_isDeathSentence)
            {
                return false;
            }
            // Samples timed at or after the sentence time are not spawned, so the trail stops
            // growing while it fades.
            return m_deathSentenceTime <= time;
        }

        private float Alpha
        {
            get
            {
                // Example: a fade of 0.5 with the sentence at 2.0 ends at 2.5. At time 2.2, 0.3
                // remains, so alpha is 0.6, clamped to 0..1.
                if (m_fadeoutTime == 0 || m_revisedEndTime == -1)
                {
                    return 1f;
                }
                var restTime = (m_revisedEndTime - m_currentTimeForAlpha);
                var alpha = restTime/m_fadeoutTime;
                return Saturate(alpha);
            }
        }

        private float Saturate(float alpha)
        {
            return Mathf.Min(1f, Mathf.Max(0f, alpha));
        }
        #endregion death

        #region property

        public bool IsSketchable
        {
            // Index generation needs two neighbouring segments to form any triangle.
            get { return SegmentCount > 1; } // ２つ以上のTrailからは作れる
        }
        #endregion property 
    }
}
