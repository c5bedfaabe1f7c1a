/*
 * One chat bubble that fades in on Awake. The timed setData restarts a coroutine that waits
 * delayTime seconds and then fades out. The end of the fade calls Dispose by name, which notifies
 * the owner through _dispatchRemove and then destroys the object. The state overload sets text
 * without a timer and disposes right away when state is false.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpeechBubble : MonoBehaviour
{
    public UISprite _backGround;
    public UILabel _speechLabel;
    private float _delayTime = 5.0f;
    public Action<GameObject> _dispatchRemove = null;

    void Awake()
    {
        TweenAlpha _alphaMotion = TweenAlpha.Begin(gameObject, 0.5f, 1.0f);
        _alphaMotion.from = 0.0f;
    }
    
    public void setData(string _speechData, Action<GameObject> _removeFunction, float delayTime)
    {
        // Stopping earlier coroutines keeps a reused bubble from fading out on an old timer.
        StopAllCoroutines();
        _speechLabel.text = _speechData;
        _delayTime = delayTime;
        _dispatchRemove = _removeFunction;
        StartCoroutine(fadeOutMotion());
    }

    public void setData(bool state, string _speechData, Action<GameObject> _removeFunction)
    {
        // Dispose runs with the callback stored before this call. Destroy takes effect at the end
        // of the frame, so the assignments below still run on the object.
        if (state == false) Dispose();
        _speechLabel.text = _speechData;
        _dispatchRemove = _removeFunction;
    }

    IEnumerator fadeOutMotion()
    {
        yield return new WaitForSeconds(_delayTime);
        fadeOut();
    }

    public void fadeOut()
    {
        TweenAlpha _alphaMotion = TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
        _alphaMotion.method = UITweener.Method.EaseInOut;
        _alphaMotion.eventReceiver = gameObject;
        // Dispose is private but is found by name as the tween's finish message.
        _alphaMotion.callWhenFinished = "Dispose";
    }

    void Dispose()
    {
        if (_dispatchRemove != null)
        {
            _dispatchRemove(gameObject);
        }
        Destroy(gameObject);
    }
}
