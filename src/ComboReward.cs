/*
 * Combo reward panel that fades in on Start. setComboRewardTimer restarts a 3 second iTween value
 * tween that drains the graph from 1 to 0 through drawGraphFunction. When the drain ends, a true
 * flag fades the panel straight out. A false flag first moves the panel to the local origin and
 * halves its scale, then fades. The fade finally calls Dispose, which destroys the object.
 */
using UnityEngine;

public class ComboReward : MonoBehaviour {

    public UIProgressBar _comboGraph;
    public UILabel _comboPercentLabel;

	void Start () {
	    TweenAlpha _alphaMotion = TweenAlpha.Begin(gameObject, 0.5f, 1.0f);
        _alphaMotion.from = 0;
	}
	
	void Update () {
	}

    #region SETTING_COMBOREWARD
    public void setComboRewardTimer(string _timerName, bool _rewardTarget)
    {
        // Stopping existing tweens first means a repeated call restarts the drain from full
        // instead of running two drains at once.
        iTween.Stop(gameObject);


        if (_rewardTarget == true)
        {
            // iTween finds the onupdate and oncomplete handlers by name on this object, so the
            // private methods must keep these names.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0, "time", 3.0f, "onupdate", "drawGraphFunction", "onupdatetarget", gameObject, "oncomplete", "fadeOutEffect"));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0, "time", 3.0f, "onupdate", "drawGraphFunction", "onupdatetarget", gameObject, "oncomplete", "rewardCompleteEffect"));
        }

        _comboPercentLabel.text = _timerName;
    }
    #endregion

    private void drawGraphFunction(float _value)
    {
        _comboGraph.value = _value;
    }

    public void animationState(bool _value)
    {
    }

    #region MOTION_EFFECT
    private void rewardCompleteEffect()
    {
        TweenPosition _positionMotion = TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, 0, 0));
        TweenScale _scaleMotion = TweenScale.Begin(gameObject, 0.5f, new Vector3(0.5f, 0.5f, 0.5f));

        _positionMotion.method = UITweener.Method.EaseOut;
        _positionMotion.eventReceiver = gameObject;

        _scaleMotion.method = UITweener.Method.EaseOut;
        _scaleMotion.eventReceiver = gameObject;
        // The scale starts after the 0.5 second move, so the fade begins about 1 s after the drain
        // ends.
        _scaleMotion.delay = 0.5f;
        _scaleMotion.callWhenFinished = "fadeOutEffect";
    }
    
    private void fadeOutEffect()
    {
        TweenAlpha _alphaMotion = TweenAlpha.Begin(gameObject, 0.5f, 0.0f);

        _alphaMotion.eventReceiver = gameObject;
        _alphaMotion.method = UITweener.Method.EaseOut;

        _alphaMotion.callWhenFinished = "Dispose";
    }
    #endregion

    #region DISPOSE
    public void Dispose()
    {
        Destroy(gameObject);
    }
    #endregion
}
