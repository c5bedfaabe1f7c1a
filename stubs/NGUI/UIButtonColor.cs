// Stands in for NGUI's UIButtonColor: the colors a button's target widget takes when hovered, pressed or disabled.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;

    [SerializeField] GameObject mTweenTarget;
    protected Color mDefaultColor;
    protected bool mInitDone = false;

    /// <summary>
    /// The object whose widget changes color; the button's own object unless set.
    /// </summary>
    public GameObject tweenTarget
    {
        get { return mTweenTarget != null ? mTweenTarget : gameObject; }
        set
        {
            mTweenTarget = value;
            mInitDone = false;
        }
    }

    protected UIWidget targetWidget
    {
        get { return tweenTarget != null ? NGUITools.Existing<UIWidget>(tweenTarget) : null; }
    }

    protected void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        UIWidget w = targetWidget;
        mDefaultColor = w != null ? w.color : Color.white;
    }

    /// <summary>
    /// Enabled when the component is on and its collider, if any, takes touches.
    /// </summary>
    public virtual bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = NGUITools.Existing<Collider>(gameObject);
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = NGUITools.Existing<Collider>(gameObject);
            if (col != null) col.enabled = value;
            else enabled = value;
            UpdateColor(value);
        }
    }

    protected virtual void UpdateColor(bool shouldBeEnabled)
    {
        UIWidget w = targetWidget;
        if (w == null) return;
        Init();
        w.color = shouldBeEnabled ? mDefaultColor : disabledColor;
    }
}
