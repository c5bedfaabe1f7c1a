/*
 * Shows an earned-gold label, waits the given time, fades it out over 0.2 seconds and then
 * destroys its object. The value float.MinValue marks the idle state with no countdown running.
 */
using UnityEngine;
using Assets.Script.Engine;

public class EarnedGoldNoticeLabel : MonoBehaviour
{
    public UILabel m_earnedGoldLabel;
    float m_interpolationTime = float.MinValue;

    public void SetData(string value, float interpolationTime)
    {
        m_earnedGoldLabel.text = value;
        m_interpolationTime = interpolationTime;
    }

    void Update()
    {
        // early out
        if (m_interpolationTime == float.MinValue)
            return;

        if (m_interpolationTime <= 0)
        {
            m_interpolationTime = float.MinValue;
            FadeOutEffect();
        }

        // After the reset above, subtracting a frame's delta from float.MinValue rounds back to
        // float.MinValue, so the label stays idle.
        m_interpolationTime -= Engine.Instance.UnscaledDeltaTime;
    }

    void FadeOutEffect()
    {
        var tween = TweenAlpha.Begin(gameObject, 0.2f, 0f);
        tween.method = UITweener.Method.EaseInOut;
        tween.from = 1.0f;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "SelfDestroy";
    }

    void SelfDestroy() { Destroy(gameObject); }
}
