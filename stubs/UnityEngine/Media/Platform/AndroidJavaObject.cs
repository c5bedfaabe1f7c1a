// Stands in for the Unity engine: UnityEngine.AndroidJavaObject. There is no Java VM: calls are logged and return defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;

        /// <summary>
        /// Args are ignored; Unity passes them to the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        protected void Log(string what, string methodName)
        {
            Debug.Log("AndroidJavaObject: no Java VM, " + what + " " + m_className + "." + methodName + " does nothing");
        }

        public void Call(string methodName, params object[] args) { Log("call", methodName); }

        public T Call<T>(string methodName, params object[] args)
        {
            Log("call", methodName);
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log("static call", methodName);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            Log("static read of", fieldName);
            return default(T);
        }

        /// <summary>
        /// Empty, unlike Unity, which frees the Java object reference.
        /// </summary>
        public void Dispose() { }
    }
}
