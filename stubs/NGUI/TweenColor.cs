// Stands in for NGUI's TweenColor: tweens the color of the object's widget.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    /// <summary>
    /// Finds only a UIWidget. NGUI's TweenColor also drives a SpriteRenderer, Light or material;
    /// this stub reads white and sets nothing without a widget.
    /// </summary>
    public Color value
    {
        get
        {
            if (mWidget == null) mWidget = NGUITools.Existing<UIWidget>(gameObject);
            return mWidget != null ? mWidget.color : Color.white;
        }
        set
        {
            if (mWidget == null) mWidget = NGUITools.Existing<UIWidget>(gameObject);
            if (mWidget != null) mWidget.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
