// Stands in for NGUI's NGUITools: adding children, active state, depth and the other object helpers.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    /// <summary>
    /// An instance of the prefab under the parent, at the parent's origin with unit scale and the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null || go == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.depth = depth;
        return widget;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go != null) go.SetActive(state);
    }

    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? go.GetComponentInParent<T>() : null;
    }

    /// <summary>
    /// The object's own component of type T, or null. Unlike GetComponent, it never fills in a component
    /// on a placeholder object, so a search finds only what is there.
    /// </summary>
    internal static T Existing<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T[] comps = go.GetComponents<T>();
        return comps.Length > 0 ? comps[0] : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans != null ? FindInParents<T>(trans.gameObject) : null;
    }

    /// <summary>
    /// Every component of type T on an active object.
    /// </summary>
    public static T[] FindActive<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>();
    }

    /// <summary>
    /// The first enabled camera whose culling mask sees the layer.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras)
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    /// <summary>
    /// One more than the highest widget depth under the object (0 when there are none).
    /// </summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        if (go != null)
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>
    /// Adds the adjustment to the depth of the panels under the object, or to its widgets when it has no panel.
    /// Returns 1 when panels were adjusted, 2 for widgets, 0 for nothing.
    /// </summary>
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        UIPanel panel = Existing<UIPanel>(go);
        if (panel != null)
        {
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth = p.depth + adjustment;
            return 1;
        }
        panel = FindInParents<UIPanel>(go);
        if (panel == null) return 0;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth = w.depth + adjustment;
        return 2;
    }

    /// <summary>
    /// Sizes the object's box collider to its widget.
    /// </summary>
    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go == null) return;
        BoxCollider box = Existing<BoxCollider>(go);
        UIWidget w = Existing<UIWidget>(go);
        if (box == null || w == null) return;
        Vector3[] c = w.localCorners;
        box.center = (c[0] + c[2]) * 0.5f;
        box.size = new Vector3(w.width, w.height, 0f);
    }
}
