/*
 * Animates one float and writes it to the color intensity property of every material gathered by
 * the renderer animator. The base class picks the frames and fraction; this class only reads the
 * frame values, blends them, and writes the result.
 */
using System;
using UnityEngine;

public class ColorIntensityAnimator : AbstractRendererAnimator<float, ColorIntensityAnimator.ColorIntensityFrame>
{
    protected override float GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override float Lerp(int leftFrame, int rightFrame, float fraction)
    {
        // Mathf.Lerp clamps the fraction; going from 0 to 2 at 0.25 gives 0.5.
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
            m.SetFloat(ShaderProperties.ColorIntensityProperty, current);
        }
    }

    [Serializable]
    public class ColorIntensityFrame : AbstractFrame
    {
        /// <summary>
        /// Defaults to 0, unlike the interval, which defaults to 1.
        /// </summary>
        public float Intensity;

        public override float Value
        {
            get
            {
                return Intensity;
            }
        }

        public override ColorIntensityFrame Clone()
        {
            var r = new ColorIntensityFrame();
            r.Interval = Interval;
            r.Intensity = Intensity;

            return r;
        }
    }
}
