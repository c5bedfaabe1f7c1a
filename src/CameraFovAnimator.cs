/*
 * A keyframe animator over a float field of view whose overrides all return 0 and whose ApplyValue
 * leaves the scene unchanged. Its frame type stores an interval, a field of view that defaults to
 * 45, and an interpolation mode for each frame.
 */
using UnityEngine;

public class CameraFovAnimator : AbstractAnimator<float,CameraFovAnimator.CameraFovFrame>
{
    protected override float GetCurrent(int frame)
    {
        return 0;
    }

    protected override float Lerp(int leftFrame, int rightFrame, float fraction)
    {
        return 0;
    }

    protected override float Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return 0;
    }

    protected override void ApplyValue(float current)
    {
    }

    public class CameraFovFrame : AbstractFrame
    {
        public AnimatorInterpolate m_interpolate = AnimatorInterpolate.Linear;
        public float m_fov = 45;

        public override float Value
        {
            get
            {
                return m_fov;
            }
        }

        /// <summary>
        /// Returns a new frame with the same interval, field of view and interpolation mode.
        /// </summary>
        public override CameraFovFrame Clone()
        {
            var r = new CameraFovFrame();
            r.Interval = Interval;
            r.m_fov = m_fov;
            r.m_interpolate = m_interpolate;

            return r;
        }
    }
}
