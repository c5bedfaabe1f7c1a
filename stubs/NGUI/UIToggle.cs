// Stands in for NGUI's UIToggle: a checkbox or radio button that runs its onChange list when its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    /// <summary>
    /// Before Start a value only sets startsActive; afterwards a radio button (group not 0) can't be turned
    /// off by itself unless optionCanBeNone.
    /// </summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider col = NGUITools.Existing<Collider>(gameObject);
            return col == null || col.enabled;
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled && isColliderEnabled) value = !value;
    }

    /// <summary>
    /// Changes the state, turns off the others of the group when turned on, shows or hides the active sprite,
    /// and runs onChange with UIToggle.current set to this toggle.
    /// </summary>
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;

        if (group != 0 && state)
        {
            for (int i = 0; i < list.Count; )
            {
                UIToggle cb = list[i];
                if (cb != this && cb != null && cb.group == group) cb.Set(false);
                if (list.Count != 0 && i < list.Count && list[i] != cb) continue;
                ++i;
            }
        }

        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

        if (current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }
}
