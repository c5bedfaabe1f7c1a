/*
 * Animates a four-component flow intensity and writes it as a vector to every material gathered by
 * the renderer animator. The base class picks the frames and fraction; Lerp blends each component,
 * and Curve uses CommonMath.CatmullRom over four neighbours.
 */
using System;
using UnityEngine;

public class FlowIntensityAnimator : AbstractRendererAnimator<Vector4, FlowIntensityAnimator.FlowIntensityFrame>
{
    protected override Vector4 GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override Vector4 Lerp(int leftFrame, int rightFrame, float fraction)
    {
        // Vector4.Lerp clamps the fraction; going from (0,0,0,0) to (2,2,2,2) at 0.5 gives
        // (1,1,1,1).
        return Vector4.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override Vector4 Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value, m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction);
    }

    protected override void ApplyValue(Vector4 current)
    {
        SetValue(current);
    }

    /// <summary>
    /// Public, so it can set the vector directly; the next update that has frames overwrites it.
    /// </summary>
    public void SetValue(Vector4 value)
    {
        foreach (var m in Materials)
        {
            if (m == null) continue;
            m.SetVector(ShaderProperties.FlowIntensityProperty, value);
        }
    }

    [Serializable]
    public class FlowIntensityFrame : AbstractFrame
    {
        /// <summary>
        /// New frames start at one on all four components.
        /// </summary>
        public Vector4 m_intensity = Vector4.one;

        public override Vector4 Value
        {
            get
            {
                return m_intensity;
            }
        }

        public override FlowIntensityFrame Clone()
        {
            var r = new FlowIntensityFrame();
            r.Interval = Interval;
            r.m_intensity = m_intensity;
            return r;
        }
    }
}
