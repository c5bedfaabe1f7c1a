/*
 * A skip button that fades in after a delay and runs a callback when pressed. SetData stores the
 * callback and starts the fade-in. OnButtonClick calls the callback and fades out, while Destroy
 * only fades out.
 */
using System;
using UnityEngine;

public class SkipButtonDialog : DialogComponent
{
    public UIButton m_confirmButton;
    public UILabel m_confirmButtonLabel;
    Action OnClick;

    protected override void Start()
    {
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkipStr);
    }

    public void SetData(System.Action onConfirm, float delay)
    {
        OnClick = onConfirm;
        FadeInEffect(delay);
    }

    public void FadeInEffect(float delay)
    {
        if (FadeOurPlayFirst)
            return;

        // Alpha tweens from 0 to 1 over GetWaitingTime after the delay, and FadeInFinished is then
        // sent to this object.
        TweenAlpha tween = TweenAlpha.Begin(gameObject, GetWaitingTime, 1.0f);
        tween.from = 0.0f;
        tween.delay = delay;
        tween.method = UITweener.Method.EaseOut;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "FadeInFinished";
    }

    public void OnButtonClick()
    {
        OnClick();
        fadeOutEffect(0.0f);
    }

    public void Destroy()
    {
        fadeOutEffect(0.0f);
    }
}
