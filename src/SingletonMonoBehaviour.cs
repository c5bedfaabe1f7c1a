using System.Reflection;
using UnityEngine;

/// <summary>
/// One instance of T per process. Instance finds the instance in the loaded scenes or makes a new
/// GameObject for it. The instance's own private AwakeSingleton runs once it is chosen; a second
/// copy that wakes later is removed (only the component, not its GameObject).
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour, Assets.Script.Engine.ISingletonMonoBehaviour where T : SingletonMonoBehaviour<T>
{
    static T s_instance = null;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
                if (s_instance == null)
                {
                    // Awake of the new component sets s_instance.
                    var go = new GameObject(typeof(T).Name, typeof(T));
                    if (s_instance == null)
                    {
                        s_instance = go.GetComponent<T>();
                    }
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Returns the instance without making one; null when none exists.
    /// </summary>
    public static T DoesInstanceExist()
    {
        if (s_instance == null)
        {
            s_instance = FindObjectOfType<T>();
        }
        return s_instance;
    }

    public bool isSingletonObject
    {
        get { return s_instance != null && s_instance == this; }
    }

    bool m_awakeSingletonDone = false;

    protected virtual void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this as T;
        }
        else if (s_instance != this)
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
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
