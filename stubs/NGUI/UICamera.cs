// Stands in for NGUI's UICamera: sends touch events to UI objects; the host taps through Tap and Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();

    public static UICamera current;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Vector3 lastWorldPosition = Vector3.zero;
    public static GameObject hoveredObject;

    static GameObject mSelected;

    public LayerMask eventReceiverMask = -1;

    /// <summary>
    /// The object that has focus (an input being typed into). Changing it sends OnSelect(false) to the old
    /// one and OnSelect(true) to the new one.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            Notify(old, "OnSelect", false);
            Notify(mSelected, "OnSelect", true);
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

    /// <summary>
    /// Sends the message to every script on the object, as a touch does; nothing when the object is inactive.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The camera whose event mask takes the object's layer; with no UI camera at all, every object takes touches.
    /// </summary>
    public static UICamera FindCameraFor(GameObject go)
    {
        foreach (UICamera cam in list)
            if (cam != null && cam.enabled && (cam.eventReceiverMask.value & (1 << go.layer)) != 0) return cam;
        return null;
    }

    /// <summary>
    /// The host's touch on an object: press, release and click, as a finger on the screen gives them. False
    /// (and nothing sent) when the object is inactive or no UI camera takes its layer (input blocked).
    /// </summary>
    public static bool Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        UICamera cam = FindCameraFor(go);
        if (cam == null && list.Count > 0) return false;
        current = cam;
        lastWorldPosition = go.transform.position;
        lastTouchPosition = new Vector2(lastWorldPosition.x, lastWorldPosition.y);
        hoveredObject = go;
        Notify(go, "OnPress", true);
        selectedObject = go;
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        current = null;
        return true;
    }
}
