/*
 * Drives a dust effect on the gathered materials. A value that turns positive enables the
 * TO_DUST_ON keyword and binds the engine's dust texture; a value that falls back to 0 disables
 * the keyword and clears the texture. The keyword and texture change only at these transitions,
 * tracked through m_prev, while the progress value is written whenever the value is positive.
 * Nothing is applied in edit mode.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

public class DustAnimator : AbstractRendererAnimator<float, DustAnimator.DustFrame>
{
    /// <summary>
    /// The value from the last call outside edit mode; it starts at 0.
    /// </summary>
    float m_prev;
    protected override float GetCurrent(int frame)
    {
        return m_frames[frame].Value;
    }

    protected override float Lerp(int leftFrame, int rightFrame, float fraction)
    {
        return Mathf.Lerp(m_frames[leftFrame].Value, m_frames[rightFrame].Value, fraction);
    }

    protected override float Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction)
    {
        return CommonMath.CatmullRom(m_frames[leftLeftFrame].Value, m_frames[leftFrame].Value,
                                     m_frames[rightFrame].Value, m_frames[rightRightFrame].Value, fraction); ;
    }

    protected override void ApplyValue(float current)
    {
        if (Util.IsEditMode)
        {
            return;
        }
        // 前のアニメーション時のダスト化が行われていたかを取得
        bool toMagic = (current > 0);
        // For example, the values 0, 0.3, 0.6, 0 enable the effect at 0.3, write progress 0.3 and
        // 0.6, and disable it at the final 0, which writes no progress, so the material keeps 0.6.
        bool isToDust = ((m_prev == 0) && (current > 0));
        bool isTohuman = ((m_prev > 0) && (current == 0));
        foreach (var m in Materials)
        {
            if (m == null) continue;
            if (isToDust)
            {
                m.EnableKeyword("TO_DUST_ON");
                m.SetTexture(ShaderProperties.DustTexProperty, Engine.Instance.DataManager.m_dustTexture);
            }
            else if (isTohuman)
            {
                m.DisableKeyword("TO_DUST_ON");
                m.SetTexture(ShaderProperties.DustTexProperty, null);
            }

            // Materials whose shader lacks the progress property are skipped.
            if (toMagic && m.HasProperty(ShaderProperties.DustProgressProperty))
            {
                m.SetFloat(ShaderProperties.DustProgressProperty, current);
            }
        }

        // Not reached in edit mode, so m_prev keeps its value there.
        m_prev = current;
    }

    [Serializable]
    public class DustFrame : AbstractFrame
    {
        /// <summary>
        /// New frames start at 1.
        /// </summary>
        public float m_toDust = 1;

        public override float Value
        {
            get
            {
                return m_toDust;
            }
        }

        public override DustFrame Clone()
        {
            var r = new DustFrame();
            r.Interval = Interval;
            r.m_toDust = m_toDust;
            return r;
        }
    }
}
