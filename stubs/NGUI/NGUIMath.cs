// Stands in for NGUI's NGUIMath: colors from hex, pivot offsets, widget bounds and resizing.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// 0xRRGGBBAA to a color.
    /// </summary>
    public static Color HexToColor(uint val)
    {
        const float inv = 1f / 255f;
        return new Color(((val >> 24) & 0xFF) * inv, ((val >> 16) & 0xFF) * inv, ((val >> 8) & 0xFF) * inv, (val & 0xFF) * inv);
    }

    public static string DecimalToHex24(int num)
    {
        return (num & 0xFFFFFF).ToString("X6");
    }

    /// <summary>
    /// Where the pivot lies in the rectangle: x 0 left to 1 right, y 0 bottom to 1 top.
    /// </summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>
    /// The offset that moves the rectangle (minRect, maxRect) inside the area (minArea, maxArea). On an axis
    /// where the rectangle is larger, the area grows by the difference on both sides, so the rectangle only
    /// has to cover it.
    /// </summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        return new Vector2(ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x), ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y));
    }

    static float ConstrainAxis(float minRect, float maxRect, float minArea, float maxArea)
    {
        float diff = (maxRect - minRect) - (maxArea - minArea);
        if (diff > 0f)
        {
            minArea -= diff;
            maxArea += diff;
        }
        float offset = 0f;
        if (minRect < minArea) offset += minArea - minRect;
        if (maxRect > maxArea) offset -= maxRect - maxArea;
        return offset;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans, false, true);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false, true);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, considerInactive, true);
    }

    /// <summary>
    /// The box holding the corners of the content's widgets, in relativeTo's space. Empty bounds at the origin
    /// when there are no widgets.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
        bool found = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corner);
                if (!found)
                {
                    min = v;
                    max = v;
                    found = true;
                }
                else
                {
                    min = Vector3.Min(min, v);
                    max = Vector3.Max(max, v);
                }
            }
        }
        if (!found) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }

    public static void ResizeWidget(UIWidget w, UIWidget.Pivot pivot, float x, float y, int minWidth, int minHeight)
    {
        ResizeWidget(w, pivot, x, y, minWidth, minHeight, 100000, 100000);
    }

    /// <summary>
    /// With the Center pivot, x and y are the new size and the centre stays. With any other pivot they are
    /// how far the named sides move (e.g. TopLeft moves the left side by x and the top side by y).
    /// </summary>
    public static void ResizeWidget(UIWidget w, UIWidget.Pivot pivot, float x, float y, int minWidth, int minHeight, int maxWidth, int maxHeight)
    {
        if (w == null) return;
        if (pivot == UIWidget.Pivot.Center)
        {
            float dx = (x - w.width) * 0.5f;
            float dy = (y - w.height) * 0.5f;
            AdjustWidget(w, -dx, -dy, dx, dy, minWidth, minHeight, maxWidth, maxHeight);
            return;
        }
        Vector2 side = GetPivotOffset(pivot);
        float left = side.x == 0f ? x : 0f;
        float right = side.x == 1f ? x : 0f;
        float bottom = side.y == 0f ? y : 0f;
        float top = side.y == 1f ? y : 0f;
        AdjustWidget(w, left, bottom, right, top, minWidth, minHeight, maxWidth, maxHeight);
    }

    /// <summary>
    /// Moves the widget's sides by the given amounts in its own space, keeping the size within the limits,
    /// and moves the widget so the sides that were not moved stay where they were.
    /// </summary>
    public static void AdjustWidget(UIWidget w, float left, float bottom, float right, float top, int minWidth, int minHeight, int maxWidth, int maxHeight)
    {
        Vector2 po = w.pivotOffset;
        float x0 = -po.x * w.width, x1 = x0 + w.width;
        float y0 = -po.y * w.height, y1 = y0 + w.height;
        int minW = Mathf.Max(minWidth, w.minWidth), minH = Mathf.Max(minHeight, w.minHeight);
        float nx0 = x0 + left, nx1 = x1 + right, ny0 = y0 + bottom, ny1 = y1 + top;
        int nw = Mathf.Clamp(Mathf.RoundToInt(nx1 - nx0), minW, Mathf.Max(minW, maxWidth));
        int nh = Mathf.Clamp(Mathf.RoundToInt(ny1 - ny0), minH, Mathf.Max(minH, maxHeight));
        if (left != 0f && right == 0f) nx0 = nx1 - nw; else nx1 = nx0 + nw;
        if (bottom != 0f && top == 0f) ny0 = ny1 - nh; else ny1 = ny0 + nh;
        Vector3 shift = new Vector3(nx0 + po.x * nw, ny0 + po.y * nh, 0f);
        Transform t = w.transform;
        shift.Scale(t.localScale);
        t.localPosition += t.localRotation * shift;
        w.SetDimensions(nw, nh);
    }
}
