/*
 * Base for dialogs that fade in on start and fade out before disposal. Awake zeroes the alpha at
 * once, and Start tweens it to 1 over WaitingTime before calling FadeInFinished. fadeOutEffect
 * tweens the alpha back to 0 over FadeOutTime, and the tweener then calls Dispose by name.
 * IsValidate turns false as soon as any fade-out or disposal path begins.
 */
using System;
using UnityEngine;

public class DialogComponent : ModalComponent
{
    public Action OnDispose;

    private bool OnDeleted = false;

    /// <summary>
    /// Set by fadeOutEffect, so a fade-out requested before Start suppresses the fade-in.
    /// </summary>
    private bool m_fadeOutPlayFirst = false;

    protected float WaitingTime = 0.05f;
    private float FadeOutTime = 0.05f;
    private bool m_isValidate = true;

    protected float GetWaitingTime
    {
        get
        {
            return WaitingTime;
        }
    }

    protected bool FadeOurPlayFirst
    {
        get
        {
            return m_fadeOutPlayFirst;
        }
    }

    /// <summary>
    /// 다이얼로그가 "완전히" 띄워져있는지 확인하기 위한 변수 
    /// </summary>
    public bool IsValidate
    {
        get
        {
            return m_isValidate;
        }
    }

    protected virtual void Awake()
    {
        // A zero-length tween to alpha 0 hides the dialog before its first frame, so the fade-in
        // starts from invisible.
        TweenAlpha.Begin(gameObject, 0f, 0f);
        InitDepth();
    }

    protected virtual void Start()
    {
        if (m_fadeOutPlayFirst)
            return;

        var tweenAlpha = TweenAlpha.Begin(gameObject, WaitingTime, 1);
        tweenAlpha.from = 0;
        tweenAlpha.method = UITweener.Method.EaseOut;
        tweenAlpha.eventReceiver = gameObject;
        tweenAlpha.callWhenFinished = "FadeInFinished";
    }

    protected virtual void FadeInFinished()
    {
    }

    /// <summary>
    /// Takes effect only if called before Start, which reads WaitingTime once.
    /// </summary>
    public void SetWaitingTime(float value)
    {
        WaitingTime = value;
    }

    public void SetFadeOutTime(float value)
    {
        FadeOutTime = value;
    }

    public virtual void fadeOutEffect(float delayTime = 0)
    {
        // Only the first call starts a tween; later calls return here.
        if (OnDeleted == true)
            return;

        m_fadeOutPlayFirst = true;
        OnDeleted = true;

        // Tweens from 1 to 0 after delayTime seconds, and the finish message invokes Dispose on
        // this GameObject.
        var TA2 = TweenAlpha.Begin(gameObject, FadeOutTime, 0);
        TA2.from = 1;
        TA2.value = 1;
        TA2.method = UITweener.Method.EaseOut;
        TA2.delay = delayTime;
        TA2.eventReceiver = gameObject;
        TA2.callWhenFinished = "Dispose";

        m_isValidate = false;
    }

    protected override void Dispose()
    {
        m_isValidate = false;
        // The callback is cleared after it runs, so it fires at most once through this path.
        if (OnDispose != null)
        {
            OnDispose();
            OnDispose = null;
        }
        base.Dispose();
    }

    protected override void DisposeImplement()
    {
        m_isValidate = false;
        if (OnDispose != null)
            OnDispose();

        Destroy(gameObject);
    }

    /// <summary>
    /// 상위 다이얼로그의 GoodsBar Parent Transform을 전달받아 TopGoodsBar 정보 생성
    /// </summary>
    protected TopGoodsBar CreateGoodsBar(TopGoodsBar topGoodsBarPrefab, Transform parent)
    {
        var newTopGoodsBar = Instantiate(topGoodsBarPrefab) as TopGoodsBar;
        newTopGoodsBar.transform.parent = parent;
        newTopGoodsBar.transform.localScale = Vector3.one;
        return newTopGoodsBar;
    }

    public void SetDialogAlphaChange(bool state)
    {
        // A UIPanel takes precedence, and a UISprite is used only when no panel exists; with
        // neither, nothing changes. True gives alpha 1 and false gives 0.
        UIPanel panel = gameObject.GetComponent<UIPanel>();

        if (panel != null)
        {
            panel.alpha = (state == true) ? 1 : 0;
        }
        else
        {
            UISprite sprite = gameObject.GetComponent<UISprite>();

            if (sprite != null)
            {
                sprite.alpha = (state == true) ? 1 : 0;
            }
        }
    }

    public override void DisposeDialog()
    {
        m_isValidate = false;
        base.DisposeDialog();
    }
}
