/*
 * Shows a notice label that fades in over 0.5 s, waits 1 s, fades out over 0.5 s, and then runs
 * the end action and destroys itself. The steps are chained through NGUI TweenAlpha finish
 * callbacks, which call methods on this object by name.
 */
using System;
using UnityEngine;


public class StageNoticeLabel : MonoBehaviour
{
    public UILabel m_stageNoticeLabel;
    public UISprite m_backgroundSprite;

    private System.Action _endAction;
    private Color _newEffectColor;
    private Color _newFontColor;

    public void setData(int _typoType, string _data, System.Action _endEvent)
    {
        switch (_typoType)
        {
            case 0:
                _newEffectColor = UIColorDatas.GetColor(0);
                _newFontColor = UIColorDatas.GetColor(1);
                break;
            case 1:
                _newEffectColor = UIColorDatas.GetColor(2);
                _newFontColor = UIColorDatas.GetColor(3);
                break;
            case 2:
                _newEffectColor = UIColorDatas.GetColor(4);
                _newFontColor = UIColorDatas.GetColor(5);
                break;
        }

        // Only types 0 and 1 apply their colours. For any other value, the label keeps its current
        // colours.
        if (_typoType < 2)
        {
            m_stageNoticeLabel.effectColor = _newEffectColor;
            m_stageNoticeLabel.color = _newFontColor;

        }

        _endAction = _endEvent;
        m_stageNoticeLabel.text = _data;
        TweenAlpha newTween = TweenAlpha.Begin(gameObject, 0.5f, 1);
        newTween.from = 0;
        newTween.method = UITweener.Method.EaseIn;
        newTween.eventReceiver = gameObject;
        // NGUI calls the method by name on eventReceiver, so the string must match FadeOutEffect.
        newTween.callWhenFinished = "FadeOutEffect";
    }

    void FadeOutEffect()
    {
        TweenAlpha _newTween = TweenAlpha.Begin(gameObject, 0.5f, 0);
        _newTween.delay = 1;
        _newTween.eventReceiver = gameObject;
        _newTween.method = UITweener.Method.EaseIn;
        _newTween.callWhenFinished = "Dispose";
    }

    public void Dispose()
    {
        if (_endAction != null)
        {
            // The end action runs before the object is destroyed, so a caller such as a notice
            // queue can show its next notice.
            _endAction();
        }

        Destroy(gameObject);
    }
}
