/*
 * Animates a distortion rate and writes it to the distortion property of every material gathered
 * by the renderer animator. The base class picks the frames and fraction; this class reads each
 * frame's Rate, blends the rates, and writes the result.
 */
using System;
using UnityEngine;

public class DistortionRateAnimator : AbstractRendererAnimator<float, DistortionRateAnimator.DistortionRateFrame>
{
    protected override float GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override float Lerp(int leftFrame, int rightFrame, float fraction)
    {
        // Mathf.Lerp clamps the fraction; going from 0 to 1 at 0.3 gives 0.3.
        return Mathf.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override float Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value,
                                     m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction); ;
    }

    /// <summary>
    /// Each material gets the same value, and null entries are skipped.
    /// </summary>
    protected override void ApplyValue(float current)
    {
        foreach (var m in Materials)
        {
            if (m == null) continue;
            m.SetFloat(ShaderProperties.DistortionProperty, current);
        }
    }

    [Serializable]
    public class DistortionRateFrame : AbstractFrame
    {
        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public float Rate;

        public override float Value
        {
            get
            {
                return Rate;
            }
        }

        public override DistortionRateFrame Clone()
        {
            var r = new DistortionRateFrame();
            r.Interval = Interval;
            r.Rate = Rate;
            return r;
        }
    }
}
