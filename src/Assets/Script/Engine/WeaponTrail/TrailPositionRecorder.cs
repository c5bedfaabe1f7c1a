/*
 * Records a short, timestamped history of weapon control points in four slots, with slot 0 the
 * oldest and slot 3 the live one, and interpolates between them. TryPush copies the incoming
 * points into a snapshot. The first call fills every slot with it. Later calls shift the history
 * left only when the live slot has moved or aged past a tolerance relative to slot 2, and they
 * always overwrite slot 3. Callers then read span distances, interpolated times and Catmull-Rom
 * curve points for the spans starting at slot 1 and slot 2.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
    /// <summary>
    /// 武器の先端、末端をTimeとともに記録するクラス
    /// </summary>
    public class TrailPositionRecorder
    {
        private const     int           MAX                        = 4;
        private const     float         SnapshotDistanceTolerance  = 1.5f;      // これ以下は、ほぼ静止しているとみなす
        /// <summary>
        /// Once the live slot is more than this much time newer than slot 2, a shift happens even
        /// if the weapon has barely moved.
        /// </summary>
        private const float             SnapshotTimeTolerance      = 0.25f;

        /// <summary>
        /// Slot 3 is rewritten on every push. Indices 1 and 2 are the start slots of the two spans
        /// callers sample: 1→2 and 2→3.
        /// </summary>
        public const      int           LastIndex                  = MAX - 1;
        public const      int           CurvetStartIndex           = 1;
        public const      int           CurveEndIndex              = 2;

        private bool              m_init;
        private readonly TrailPositionSnapshot[] m_snapShots = new TrailPositionSnapshot[MAX];

        /// <summary>
        /// 新しいスナップショットを挿入する
        /// </summary>
        /// <param name="controlPoints"></param>
        /// <param name="time"></param>
        /// <returns>true : 軌跡を積む時を作る, false : 一定以内の距離で時間が経過したので、スナップショットを最新化だけした</returns>
        public bool TryPush(Vector3[] controlPoints, float time)
        {
            var newSnapShot = new TrailPositionSnapshot(controlPoints, time);

            // With no history yet, every slot is seeded with the first points, so all spans have
            // zero length and GetDist returns 0 until the weapon moves.
            if (!m_init)
            {
                Init(newSnapShot);
                return false;
            }

            // The check runs before the new data is written, so it compares the previous live
            // snapshot with slot 2. For example, slot 2 at time 1.0 and live at 1.3 gives 0.3 >
            // 0.25, so the live snapshot is committed into slot 2.
            bool canPush = CanPush();
            if (canPush)
            {
                Push();
            }

            // This happens whether or not a shift occurred, so slot 3 always holds the latest
            // points and the newest span stretches as the weapon moves.
            ReplaceLast(newSnapShot); // 最新(Last)のデータを書き換え

            return canPush;
        }

        private void Init(TrailPositionSnapshot item)
        {
            m_init = true;
            for (var i = 0; i < MAX; i++)
            {
                // The snapshot constructor copies the array, so each slot gets its own positions.
                m_snapShots[i] = new TrailPositionSnapshot(item.Positions, item.Time);
            }
        }

        private void ReplaceLast(TrailPositionSnapshot item)
        {
            m_snapShots[LastIndex] = item;
        }

        private bool CanPush()
        {
            float timeDiff = m_snapShots[LastIndex].Time - m_snapShots[LastIndex - 1].Time;
            if (timeDiff > SnapshotTimeTolerance)
            {
                return true;
            }
            float longerDist = GetLongerDist(m_snapShots[LastIndex], m_snapShots[LastIndex - 1]);
            return longerDist > SnapshotDistanceTolerance;
        }

        private void Push()                                                 // 押し出す
        {
            // Slot 0 is dropped and slots 2 and 3 briefly share one snapshot object; ReplaceLast
            // then gives slot 3 a fresh one.
            for (var i = 0; i < MAX - 1; i++)
            {
                m_snapShots[i] = m_snapShots[i + 1];
            }
        }

        /// <summary>
        /// startIndex must be 0 to 2, because the next slot is read too.
        /// </summary>
        public float GetDist(int startIndex)
        {
            var firstSnap = m_snapShots[startIndex];
            var secondSnap = m_snapShots[startIndex + 1];

            return GetLongerDist(firstSnap, secondSnap);
        }

        public float GetTime(int startIndex, float fraction)
        {
            return Mathf.Lerp(
                m_snapShots[startIndex].Time,
                m_snapShots[startIndex + 1].Time,
                fraction);
        }

        public void GetCurvePoints(int startIndex, float fraction, out Vector3[] positions)
        {
            // Neighbour indices are clamped to the array. Start 1 uses slots 0, 1, 2, 3. Start 2
            // uses 1, 2, 3, 3, repeating the live slot as the outer point.
            int startPrevIndex = Mathf.Max(startIndex - 1, 0);
            int startNextIndex = startIndex;
            int endIndex       = Mathf.Min(startIndex + 1, MAX - 1);
            int endNextIndex   = Mathf.Min(startIndex + 2, MAX - 1);

            positions = CatmullRom(fraction, startPrevIndex, startNextIndex, endIndex, endNextIndex);
        }

        #region Util

        /// <summary>
        /// Returns the largest movement of any single control point between two snapshots,
        /// comparing squared lengths and taking one square root at the end. It assumes both
        /// snapshots hold the same number of points.
        /// </summary>
        private static float GetLongerDist(TrailPositionSnapshot lhs, TrailPositionSnapshot rhs)
        {
            int count = lhs.Positions.Length;

            float maxSqrDist = 0;
            for (var i = 0; i < count; i++)
            {
                maxSqrDist = Mathf.Max(maxSqrDist, (lhs.Positions[i] - rhs.Positions[i]).sqrMagnitude);
            }
            return Mathf.Sqrt(maxSqrDist);
        }

        private Vector3[] CatmullRom(float fraction, int index0, int index1, int index2, int index3)
        {
            int count = m_snapShots[0].Positions.Length;
            var results = new Vector3[count];

            for (var i = 0; i < count; i++)
            {
                // Fractions within 0.0001 of either end snap exactly to the span's endpoint slots,
                // skipping the spline.
                if (fraction < 0.0001f)
                {
                    results[i] = m_snapShots[index1].Positions[i];
                    continue;
                }
                if (fraction > 0.9999f)
                {
                    results[i] = m_snapShots[index2].Positions[i];
                    continue;
                }
                results[i] = CommonMath.CatmullRom(m_snapShots[index0].Positions[i], m_snapShots[index1].Positions[i],
                                                   m_snapShots[index2].Positions[i], m_snapShots[index3].Positions[i], fraction);
            }
            return results;
        }
        #endregion Util

        /// <summary>
        /// スナップショット：位置情報と時間のセット
        /// </summary>
        private class TrailPositionSnapshot
        {
            /// <summary>
            /// The array is a private copy, so later changes to the caller's array don't alter a
            /// recorded snapshot.
            /// </summary>
            private readonly Vector3[] m_positions;

            public TrailPositionSnapshot(Vector3[] positions, float time)
            {
                m_positions = new Vector3[positions.Length];
                Array.Copy(positions, m_positions, positions.Length);
                Time = time;
            }

            public Vector3[] Positions {
                get { return m_positions; }
            }

            public float Time { get; private set; }
        }
    }
}
