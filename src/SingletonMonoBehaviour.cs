using System.Reflection;
using UnityEngine;

/// <summary>
/// One instance of T per process. Instance finds the instance in the loaded scenes or makes a new
/// GameObject for it. The instance's own private AwakeSingleton runs once it is chosen; a second
/// copy that wakes later is removed (only the component, not its GameObject).
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour, Assets.Script.Engine.ISingletonMonoBehaviour where T : SingletonMonoBehaviour<T>
{
    static T m_instance = null;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    // Awake of the new component sets m_instance.
                    var go = new GameObject(typeof(T).Name, typeof(T));
                    if (m_instance == null)
                    {
                        m_instance = go.GetComponent<T>();
                    }
                }
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Returns the instance without making one; null when none exists.
    /// </summary>
    public static T DoesInstanceExist()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<T>();
        }
        return m_instance;
    }

    public bool isSingletonObject
    {
        get { return m_instance != null && m_instance == this; }
    }

    bool m_awakeSingletonDone = false;

    protected virtual void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this as T;
        }
        else if (m_instance != this)
        {
            Debug.LogWarningFormat("{0} already exists. the copy on {1} is removed.", typeof(T).Name, name);
            Destroy(this);
            return;
        }

        CallAwakeSingleton();
    }

    /// <summary>
    /// AwakeSingleton is a private method of the derived class, so it is looked up by name.
    /// </summary>
    void CallAwakeSingleton()
    {
        if (m_awakeSingletonDone)
        {
            return;
        }
        m_awakeSingletonDone = true;

        var method = GetType().GetMethod("AwakeSingleton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null)
        {
            method.Invoke(this, null);
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
