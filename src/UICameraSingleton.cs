using UnityEngine;

/// <summary>
/// Sits on the UI camera of a UI root and makes that camera reachable from anywhere. The last one
/// enabled is the one used.
/// </summary>
public class UICameraSingleton : MonoBehaviour
{
    static UICameraSingleton s_instance = null;

    Camera m_camera;

    public static Camera Camera
    {
        get
        {
            if (s_instance == null)
            {
                return null;
            }
            return s_instance.m_camera;
        }
    }

    void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
