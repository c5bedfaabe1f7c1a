// Stands in for NGUI's UIEventListener: plain callbacks for the touch events of one object.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public static UIEventListener current;

    public object parameter;
    /// <summary>
    /// Only these four events are relayed here; NGUI's listener also has hover, drag, drop, scroll
    /// and key callbacks.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onSubmit;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;

    void OnClick() { Run(() => { if (onClick != null) onClick(gameObject); }); }
    void OnSubmit() { Run(() => { if (onSubmit != null) onSubmit(gameObject); }); }
    void OnPress(bool isPressed) { Run(() => { if (onPress != null) onPress(gameObject, isPressed); }); }
    void OnSelect(bool selected) { Run(() => { if (onSelect != null) onSelect(gameObject, selected); }); }

    void Run(System.Action call)
    {
        current = this;
        try
        {
            call();
        }
        finally
        {
            current = null;
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
