// Stands in for NGUI's UIScrollView: moves its content under the clipping of its panel and keeps its scroll bars.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Horizontal;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onStoppedMoving;

    UIPanel mPanel;
    bool mIgnoreCallbacks = false;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    void Start()
    {
        if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
    }

    /// <summary>
    /// A bar moved by someone else than the scroll view moves the view to match.
    /// </summary>
    void OnScrollBar()
    {
        if (mIgnoreCallbacks) return;
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(x, y, false);
    }

    /// <summary>
    /// The box of the content's widgets, in the scroll view's own space.
    /// </summary>
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    /// <summary>
    /// Moves the content by the offset; the panel's clipping moves back by it so the view stays on screen.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
        UpdateScrollbars();
    }

    /// <summary>
    /// Shows the part of the content given by x (0 left edge, 1 right edge) and y (0 top, 1 bottom), on the
    /// axes the scroll view moves along.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
        float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally) move.x = clip.x - ox;
        if (canMoveVertically) move.y = clip.y - oy;
        transform.localPosition += move;
        p.clipOffset = p.clipOffset - new Vector2(move.x, move.y);
        if (updateScrollbars) UpdateScrollbars();
    }

    public void SetDragAmount(float x, float y)
    {
        SetDragAmount(x, y, true);
    }

    /// <summary>
    /// Shows the content from its pivot corner (the top left unless contentPivot says otherwise).
    /// </summary>
    public void ResetPosition()
    {
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    /// <summary>
    /// Moves the content back so it covers the view as far as it can.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        Vector2 half = new Vector2(clip.z * 0.5f, clip.w * 0.5f);
        Vector2 center = new Vector2(clip.x, clip.y);
        Vector2 offset = NGUIMath.ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y), center - half, center + half);
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        if (offset.sqrMagnitude < 0.01f) return false;
        MoveRelative(new Vector3(offset.x, offset.y, 0f));
        return true;
    }

    /// <summary>
    /// The host's drag: moves the content, keeps it within bounds, then sends onStoppedMoving.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        if (!enabled) return;
        MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
        RestrictWithinBounds(true);
        if (onStoppedMoving != null) onStoppedMoving();
    }

    /// <summary>
    /// Sets the bars' values from where the view is in the content, and their sizes from the visible part.
    /// </summary>
    public void UpdateScrollbars()
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        mIgnoreCallbacks = true;
        if (horizontalScrollBar != null)
            UpdateScrollbar(horizontalScrollBar, b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (verticalScrollBar != null)
            UpdateScrollbar(verticalScrollBar, b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
        mIgnoreCallbacks = false;
    }

    static void UpdateScrollbar(UIProgressBar bar, float contentMin, float contentMax, float viewMin, float viewMax, bool inverted)
    {
        float content = contentMax - contentMin;
        float view = viewMax - viewMin;
        UIScrollBar sb = bar as UIScrollBar;
        if (sb != null) sb.barSize = content > 0f ? Mathf.Min(1f, view / content) : 1f;
        if (content <= view) return;
        float amount = (viewMin - contentMin) / (content - view);
        bar.value = inverted ? 1f - amount : amount;
    }
}
