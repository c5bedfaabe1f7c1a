/*
 * Animates a tint color on every material gathered by the renderer animator. The base class picks
 * the frames and fraction; Discrete holds a frame color, Lerp blends each RGBA channel, and Curve
 * passes the four neighbouring colors to CommonMath.CatmullRom.
 */
using System;
using UnityEngine;

public class ColorAnimator : AbstractRendererAnimator<Color, ColorAnimator.ColorFrame>
{
    protected override Color GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    /// <summary>
    /// Color.Lerp clamps the fraction to 0..1; halfway from white to clear gives (1, 1, 1, 0.5).
    /// </summary>
    protected override Color Lerp(int leftFrame, int rightFrame, float fraction)
    {
        return Color.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override Color Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value, m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction); ;
    }

    /// <summary>
    /// Writes the same color to every material through the tint property, skipping null entries.
    /// </summary>
    protected override void ApplyValue(Color current)
    {
        foreach (var m in Materials)
        {
            if (m == null) continue;
            m.SetColor(ShaderProperties.TintColorProperty, current);
        }
    }

    [Serializable]
    public class ColorFrame : AbstractFrame
    {
        /// <summary>
        /// New frames start white.
        /// </summary>
        public Color m_color = Color.white;

        public override Color Value
        {
            get
            {
                return m_color;
            }
        }

        public override ColorFrame Clone()
        {
            var r = new ColorFrame();
            r.Interval = Interval;
            r.m_color = m_color;

            return r;
        }
    }
}
