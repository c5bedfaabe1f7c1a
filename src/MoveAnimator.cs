/*
 * Moves this transform along keyframe positions. The base class picks the frames and fraction;
 * Lerp gives straight segments, Curve passes four neighbouring positions to CommonMath.CatmullRom,
 * and the result is written as the local position.
 */
using System;
using UnityEngine;

public class MoveAnimator : AbstractAnimator<Vector3, MoveAnimator.MoveFrame>
{
    protected override Vector3 GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override Vector3 Lerp(int leftFrame, int rightFrame, float fraction)
    {
        // Vector3.Lerp clamps the fraction; going from (0,0,0) to (2,0,0) at 0.25 gives (0.5,0,0).
        return Vector3.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override Vector3 Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value, m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction);
    }

    protected override void ApplyValue(Vector3 current)
    {
        // Local position, so the path is relative to the parent and moves with it.
        transform.localPosition = current;
    }

    [Serializable]
    public class MoveFrame : AbstractFrame
    {
        /// <summary>
        /// New frames start at the parent's origin.
        /// </summary>
        public Vector3 Position = Vector3.zero;

        public override Vector3 Value
        {
            get
            {
                return Position;
            }
        }

        public override MoveFrame Clone()
        {
            var r = new MoveFrame();
            r.Interval = Interval;
            r.Position = Position;
            return r;
        }
    }
}
