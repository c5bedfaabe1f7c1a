/*
 * Shows the infinity tower stage title and a four-digit timer. The stage label is created once,
 * faded in and then slid to a corner after a delay. setTimer splits a four-character string into
 * digits and animates only the digit labels whose text changed. Each changed digit scales up to
 * 1.2, and NGUI then calls a rewind method by name to scale it back to 1.
 */
using UnityEngine;

public class InfinityTowerHUD : MonoBehaviour
{
    public UILabel _timerPrefixLabel;
    public UILabel _timer0;
    public UILabel _timer1;
    public UILabel _timer2;
    public UILabel _timer3;
    public UILabel _StageTitleLabel;
    
    private UILabel m_stageLabel;
    /// <summary>
    /// Holds the value of the last Active call rather than reading the GameObject's state.
    /// </summary>
    private bool _visibleState;

    private TweenScale _tweenTarget;

    private Vector3 stagePositionNormal = new Vector3( 0f, 170f, 0f );
    private Vector3 stagePositionReset = new Vector3( 0f, 0f, 0f );
    /// <summary>
    /// Corner position the title slides to after each setStageTitle call.
    /// </summary>
    private Vector3 StagePositionLock = new Vector3(-400f, 150f, 0f);


    public void Active(bool _state)
    {
        this.gameObject.SetActive(_state);
        _visibleState = _state;
    }

    public bool GetActive()
    {
        return _visibleState;
    }
    public void setStageTitle(bool _type, string _data)
    {
        if (m_stageLabel == null)
        {
            // Created once; its alpha is set to 0 instantly and then tweened to 1 over 0.3 s.
            m_stageLabel = (UILabel)Instantiate(_StageTitleLabel, Vector3.zero, Quaternion.identity);
            TweenAlpha.Begin(m_stageLabel.gameObject, 0f, 0f);
            TweenAlpha.Begin(m_stageLabel.gameObject, 0.3f, 1f);
        }

        m_stageLabel.transform.parent = transform;
        m_stageLabel.transform.localScale = Vector3.one;
        // A true type starts the title at the origin, false starts it 170 units up; either way it
        // moves to the lock position after a 2 s delay, over 0.3 s.
        m_stageLabel.transform.localPosition = ((_type == true) ? stagePositionReset : stagePositionNormal);

        TweenPosition _temp = TweenPosition.Begin(m_stageLabel.gameObject, 0.3f, StagePositionLock);
        _temp.method = UITweener.Method.EaseOut;
        _temp.delay = 2f;

        m_stageLabel.text = _data;
    }

    public void setTimerPrefix(string _prefix)
    {
        _timerPrefixLabel.text = _prefix;
    }

    /// <summary>
    /// Expects at least four characters and uses the first four; e.g. "0930" gives the digits 0, 9,
    /// 3, 0. A digit whose label already shows the same text is left alone.
    /// </summary>
    public void setTimer(string _timeValue)
    {
        string _0 = _timeValue.Substring(0, 1);
        string _1 = _timeValue.Substring(1, 1);
        string _2 = _timeValue.Substring(2, 1);
        string _3 = _timeValue.Substring(3, 1);

        if (_0 != _timer0.text)
        {
            timerMotion(0, _0);
        }
        if (_1 != _timer1.text)
        {
            timerMotion(1, _1);
        }
        if (_2 != _timer2.text)
        {
            timerMotion(2, _2);
        }
        if (_3 != _timer3.text)
        {
            timerMotion(3, _3);
        }
    }

    private void timerMotion(int _index, string _target)
    {
        // A changed digit grows to 1.2 scale in 0.05 s and takes its new text at the same moment.
        Vector3 _scale = new Vector3(1.2f, 1.2f, 1.2f);
        string __temp_str = string.Empty;

        switch (_index)
        {
            
            case 0:
                _tweenTarget = TweenScale.Begin(_timer0.gameObject, 0.05f, _scale);
                _timer0.text = _target;
                __temp_str = "timerRewindMotion0";
                break;
            case 1:
                _tweenTarget = TweenScale.Begin(_timer1.gameObject, 0.05f, _scale);
                _timer1.text = _target;
                __temp_str = "timerRewindMotion1";
                break;
            case 2:
                _tweenTarget = TweenScale.Begin(_timer2.gameObject, 0.05f, _scale);
                _timer2.text = _target;
                __temp_str = "timerRewindMotion2";
                break;
            case 3:
                _tweenTarget = TweenScale.Begin(_timer3.gameObject, 0.05f, _scale);
                _timer3.text = _target;
                __temp_str = "timerRewindMotion3";
                break;
        }

        _tweenTarget.method = UITweener.Method.EaseOut;
        _tweenTarget.eventReceiver = this.gameObject;
        // NGUI invokes this method name on this object when the tween finishes, so each string
        // must match a rewind method below.
        _tweenTarget.callWhenFinished = __temp_str;
    }

    private void timerRewindMotion0()
    {
        // Returns the digit to normal scale over 0.05 s, completing the pulse.
        TweenScale.Begin(_timer0.gameObject, 0.05f, Vector3.one);
    }

    private void timerRewindMotion1()
    {
        TweenScale.Begin(_timer1.gameObject, 0.05f, Vector3.one);
    }

    private void timerRewindMotion2()
    {
        TweenScale.Begin(_timer2.gameObject, 0.05f, Vector3.one);
    }

    private void timerRewindMotion3()
    {
        TweenScale.Begin(_timer3.gameObject, 0.05f, Vector3.one);
    }
}
