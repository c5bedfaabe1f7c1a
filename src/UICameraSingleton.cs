using UnityEngine;

/// <summary>
/// Sits on the UI camera of a UI root and makes that camera reachable from anywhere. The last one
/// enabled is the one used.
/// </summary>
public class UICameraSingleton : MonoBehaviour
{
    static UICameraSingleton m_instance = null;

    Camera m_camera;

    public static Camera Camera
    {
        get
        {
            if (m_instance == null)
            {
                return null;
            }
            return m_instance.m_camera;
        }
    }

    void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
