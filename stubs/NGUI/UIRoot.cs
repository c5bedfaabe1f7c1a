// Stands in for NGUI's UIRoot: the top of the UI, holding the virtual screen size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;

    /// <summary>
    /// The UI keeps its manual height whatever the screen.
    /// </summary>
    public int activeHeight { get { return manualHeight; } }

    /// <summary>
    /// As NGUI keeps it: the root's scale fits the manual height into the UI camera's orthographic size of 1.
    /// </summary>
    void Update()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}
