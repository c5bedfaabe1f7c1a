// Stands in for NGUI's UIButton: runs its onClick list when tapped (UICamera.Tap sends it OnClick).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string disabledSprite;

    [SerializeField] string mNormalSprite;

    /// <summary>
    /// The sprite the target shows while enabled; setting it changes the target sprite now.
    /// </summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sprite = tweenTarget != null ? NGUITools.Existing<UISprite>(tweenTarget) : null;
                if (sprite != null) mNormalSprite = sprite.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = tweenTarget != null ? NGUITools.Existing<UISprite>(tweenTarget) : null;
            if (sprite != null && isEnabled) sprite.spriteName = value;
        }
    }

    protected override void UpdateColor(bool shouldBeEnabled)
    {
        string normal = normalSprite;
        base.UpdateColor(shouldBeEnabled);
        UISprite sprite = tweenTarget != null ? NGUITools.Existing<UISprite>(tweenTarget) : null;
        if (sprite == null) return;
        if (!shouldBeEnabled && !string.IsNullOrEmpty(disabledSprite)) sprite.spriteName = disabledSprite;
        else if (shouldBeEnabled && normal != null) sprite.spriteName = normal;
    }

    /// <summary>
    /// A click while enabled runs the onClick list with UIButton.current set to this button.
    /// </summary>
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
