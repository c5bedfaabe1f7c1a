/*
 * Animates one float and writes it to the cut-off range property of every material gathered by the
 * renderer animator. The base class picks the frames and fraction; this class reads the frame
 * values, blends them, and writes the result.
 */
using System;
using UnityEngine;

public class CutOffRangeAnimator : AbstractRendererAnimator<float, CutOffRangeAnimator.CutOffRangeFrame>
{
    protected override float GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override float Lerp(int leftFrame, int rightFrame, float fraction)
    {
        // Mathf.Lerp clamps the fraction; going from 0.5 to 1 at 0.5 gives 0.75.
        return Mathf.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override float Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value, m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction); ;
    }

    /// <summary>
    /// Each material gets the same value, and null entries are skipped.
    /// </summary>
    protected override void ApplyValue(float current)
    {
        foreach (var m in Materials)
        {
            if (m == null) continue;
            m.SetFloat(ShaderProperties.CutOffRangeProperty, current);
        }
    }

    [Serializable]
    public class CutOffRangeFrame : AbstractFrame
    {
        /// <summary>
        /// New frames start at 0.5.
        /// </summary>
        public float m_cutOffRange = 0.5f;

        public override float Value
        {
            get
            {
                return m_cutOffRange;
            }
        }

        public override CutOffRangeFrame Clone()
        {
            var r = new CutOffRangeFrame();
            r.Interval = Interval;
            r.m_cutOffRange = m_cutOffRange;
            return r;
        }
    }
}
