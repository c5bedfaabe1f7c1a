/*
 * Plays a fade overlay that blocks UI input while active. BlockScreen activates the object, which
 * clears the parent UICamera's event mask in OnEnable, then plays the tween forward; on finish
 * OnDimmed runs the dimmed callback and plays it back, and OnCleared deactivates the object so
 * OnDisable restores the mask and runs any callbacks still pending.
 */
using UnityEngine;
using System;
using EnumDefinition;

public class Dimmer : MonoBehaviour
{
    public GameObject background;
    
    UITweener _tweener;
    UICamera _uicamera;

    Action _dimmedDelegate;
    Action _clearedDelegate;

    /// <summary>
    /// Records which camera's mask was cleared, so OnDisable restores it only on that same camera.
    /// </summary>
    int backupedUICameraHash;
    int backupedEventReceiverMask;

    UICamera uicamera
    {
        get
        {
            if(_uicamera == null)
            {
                _uicamera = GetComponentInParent<UICamera>();
            }
            return _uicamera;
        }
    }

    float _originalDuratoinSec;

    void Awake()
    {
        _tweener = GetComponent<UITweener>();
        // Each tween direction is half of a full dim-and-clear cycle, so the stored default is
        // half the prefab duration.
        _originalDuratoinSec = _tweener.duration * 0.5f;
    }

    void Start()
    {
        if(_uicamera == null)
        {
            DisableInput();
        }
    }

    public void BlockScreen(bool dim, float delaySec_, float? durationSec_ = null, Action onDimmed = null, Action onCleared = null)
    {
        background.SetActive(dim);
        gameObject.SetActive(true);

        _dimmedDelegate = onDimmed;
        _clearedDelegate = onCleared;

        EventDelegate.Add(_tweener.onFinished, OnDimmed, true);

        _tweener.ignoreTimeScale = false;
        _tweener.delay = delaySec_;
        // A given duration is halved too: 2 seconds gives 1 second forward and 1 second back.
        _tweener.duration = durationSec_.HasValue ? durationSec_.Value * 0.5f : _originalDuratoinSec;
        _tweener.PlayForward();
        _tweener.ResetToBeginning();
    }

    void DisableInput()
    {
        if(uicamera != null)
        {
            backupedUICameraHash = uicamera.GetHashCode();
            backupedEventReceiverMask = (int)uicamera.eventReceiverMask;
            uicamera.eventReceiverMask = 0;
        }
        else
        {
            backupedUICameraHash = 0;
            backupedEventReceiverMask = 0;
        }
    }
    
    void OnEnable()
    {
        DisableInput();
    }
    
    void OnDisable()
    {
        if(uicamera != null && backupedUICameraHash == uicamera.GetHashCode())
        {
            uicamera.eventReceiverMask = (LayerMask)backupedEventReceiverMask;
        }
            
        backupedUICameraHash = 0;
        backupedEventReceiverMask = 0;
        
        // Callbacks not yet run, for example when the object is disabled mid-fade, fire here so
        // callers are not left waiting.
        if(_dimmedDelegate != null)
        {
            _dimmedDelegate();
            _dimmedDelegate = null;
        }
        if(_clearedDelegate != null)
        {
            _clearedDelegate();
            _clearedDelegate = null;
        }
    }

    void OnDimmed()
    {
        try
        {
            if (_dimmedDelegate != null)
            {
                _dimmedDelegate();
            }
            _dimmedDelegate = null;
        }
        catch(Exception e)
        {
            // If the dimmed callback throws, the overlay is still hidden, restoring input, before
            // the exception propagates.
            OnCleared();
            throw e;
        }
        EventDelegate.Add(_tweener.onFinished, OnCleared, true);

        _tweener.PlayReverse();
        _tweener.enabled = true;
    }
    void OnCleared()
    {
        gameObject.SetActive(false);
    }

}
