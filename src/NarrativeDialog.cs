/*
 * Shows a narrator portrait, name and line of text, then closes itself through fadeOutEffect when
 * its countdown runs out or when the skip button is clicked. setData must be called first: it sets
 * the lifetime, the delay before the skip button appears, the optional input halt lock and the
 * callbacks. Update drives both timers each frame, and DisposeImplement releases the lock and then
 * fires the callbacks.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using System;
using UnityEngine;

public class NarrativeDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle narratorImageTexture;

    public UILabel narratorNameLabel;

    public UILabel narrativeLabel;
    public UILabel m_skipButtonLabel;

    // 스킵 버튼
    public UIButton skipButton;

    //////////////////////////////////////////////////////////////////////////
    private event Action m_onNext = null;

    /// <summary>
    /// True when setData got a lifetime of zero or less; Update then never starts the fade, so the
    /// dialog stays until skipped or disposed some other way.
    /// </summary>
    private bool m_isInfinite = false;
    /// <summary>
    /// Set once the lifetime has run out, so fadeOutEffect is started only once and not again on
    /// later frames.
    /// </summary>
    private bool delected = false;

    private bool m_interfaceHide = false;
    private Handle m_handle;

    private float m_lifeTime = 3.0f;

    /// <summary>
    /// Seconds left before the skip button may appear; Update counts it below zero, shows the
    /// button once, then pins it at -1.
    /// </summary>
    private float m_buttonActiveTime = 0.0f;
    private bool m_skipButtonEnabled = false;
    private bool m_buttonEnableCheck = false;
    //////////////////////////////////////////////////////////////////////////
    private void OnDestroy()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
    //////////////////////////////////////////////////////////////////////////

    public void setData(string narratorImgUrl, string npcName, string narrativeStr, bool skipButtonEnabled,
                        bool interfaceHide, float lifeTime, float buttonActiveTime, Action onDestroy = null, Action onDestroy2 = null)
    {
        // 자동플레이 중이면
        if (Engine.Instance.IsAutoPlay)
        {
            // Auto play replaces any passed lifetime, including zero, so in auto play the
            // narration closes after three seconds.
            lifeTime = 3f;
        }

        if (lifeTime <= 0.0f)
        {
            m_isInfinite = true;

            m_lifeTime = 0.0f;
        }
        else
        {
            m_isInfinite = false;

            m_lifeTime = lifeTime;
        }

        this.m_skipButtonEnabled = skipButtonEnabled;

        this.narratorNameLabel.text = npcName;

        this.narratorImageTexture.SetTextureName(narratorImgUrl);

        this.narrativeLabel.text = narrativeStr;

        if (skipButton != null)
            skipButton.gameObject.SetActive(skipButtonEnabled);

        if (m_skipButtonLabel != null)
            m_skipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Skip);

        // Both callbacks are chained onto m_onNext and run together when the dialog is disposed.
        if (onDestroy != null)
            m_onNext += onDestroy;

        if (onDestroy2 != null)
            m_onNext += onDestroy2;

        this.m_interfaceHide = interfaceHide;

        if (m_interfaceHide == true)
        {
            // 인터페이스 정지
            m_handle = Engine.Instance.UserControlHalt.LockHalt();
        }

        m_buttonActiveTime = buttonActiveTime;

        // Only a zero delay shows the button at once; otherwise it stays hidden until Update
        // finishes the countdown.
        if (skipButton != null)
            skipButton.gameObject.SetActive(m_buttonActiveTime == 0.0f && this.m_skipButtonEnabled);
    }

    protected override void DisposeImplement()
    {
        if (this.m_interfaceHide == true)
        {
            // 인터페이스 정지 해제
            Engine.Instance.UserControlHalt.UnlockHalt(m_handle);
        }

        // The callbacks run after the base disposal and after the halt lock is released.
        base.DisposeImplement();

        if (m_onNext != null)
            m_onNext();
    }

    private void Update()
    {
        // With a delay of 0, the first frame still subtracts and makes it negative, so the button
        // is switched on the next frame; m_buttonEnableCheck limits that SetActive to a single
        // call.
        if (m_buttonActiveTime >= 0.0f)
        {
            m_buttonActiveTime -= Engine.Instance.UnscaledDeltaTime;
        }
        else
        {
            if (m_buttonActiveTime < 0.0f && !m_buttonEnableCheck)
            {
                m_buttonEnableCheck = true;
                m_buttonActiveTime = -1.0f;
                if (skipButton != null)
                    skipButton.gameObject.SetActive(m_skipButtonEnabled);
            }
        }

        if (delected == true)
            return;

        if (m_isInfinite == true)
            return;

        if (m_lifeTime > 0.0f)
        {
            // Counts down with the engine's unscaled delta, the same clock as the button delay.
            m_lifeTime -= Engine.Instance.UnscaledDeltaTime;
        }
        else
        {
            delected = true;
            fadeOutEffect(0.0f);
        }
    }

    public void Destroy()
    {
        Dispose();
    }

    /// <summary>
    /// 버튼이 클릭될 시에 처리하기 위한 함수.
    /// </summary>
    public void OnButtonClick()
    {
        // 스킵 버튼을 클릭시 바로 화면을 닫기 때문에
        // fadoOutEffect 의 파라메터를 0.0으로 하여 바로 닫아준다.
        fadeOutEffect(0.0f);
    }
}
