// Stands in for NGUI's EventDelegate: a callback or a MonoBehaviour method called by name, with its parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// One argument of a method called by name: a fixed object, or a field/property read from it.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        public Type expectedType = typeof(void);

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

        /// <summary>
        /// Only a getter here. NGUI's Parameter also has a setter, so a fixed value can be stored
        /// in the parameter itself; this stub can only hand back obj or a member read from it.
        /// </summary>
        public object value
        {
            get
            {
                if (obj == null) return null;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo fi = obj.GetType().GetField(this.field, flags);
                if (fi != null) return fi.GetValue(obj);
                PropertyInfo pi = obj.GetType().GetProperty(this.field, flags);
                return pi != null ? pi.GetValue(obj, null) : null;
            }
        }
    }

    const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCallback;
    MethodInfo mMethod;
    public bool oneShot = false;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mCallback != null ? mCallback.Target as MonoBehaviour : mTarget; }
        set { Set(value, mMethodName); }
    }

    public string methodName
    {
        get { return mCallback != null ? mCallback.Method.Name : mMethodName; }
        set { Set(mTarget, value); }
    }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo mi = FindMethod();
                ParameterInfo[] infos = mi != null ? mi.GetParameters() : new ParameterInfo[0];
                mParameters = new Parameter[infos.Length];
                for (int i = 0; i < infos.Length; ++i)
                    mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
            }
            return mParameters;
        }
    }

    public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    void Set(Callback call)
    {
        Clear();
        mCallback = call;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mParameters = null;
        mCallback = null;
        mMethod = null;
    }

    MethodInfo FindMethod()
    {
        if (mCallback != null) return mCallback.Method;
        if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return mMethod;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo mi in t.GetMethods(MethodFlags | BindingFlags.DeclaredOnly))
            {
                if (mi.Name != mMethodName) continue;
                if (mParameters == null || mi.GetParameters().Length == mParameters.Length) { mMethod = mi; break; }
            }
        }
        return mMethod;
    }

    /// <summary>
    /// Calls the callback, or the named method with the parameters' values (a method returning IEnumerator runs
    /// as a coroutine of the target). False when there is nothing to call.
    /// </summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null) return false;
        MethodInfo mi = FindMethod();
        if (mi == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        Parameter[] ps = parameters;
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; ++i) args[i] = ps[i].value;
        try
        {
            IEnumerator routine = mi.Invoke(mTarget, args) as IEnumerator;
            if (routine != null) mTarget.StartCoroutine(routine);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback)
        {
            return mCallback != null && mCallback.Equals(obj);
        }
        EventDelegate del = obj as EventDelegate;
        if (del == null) return false;
        if (mCallback != null || del.mCallback != null) return mCallback != null && mCallback.Equals(del.mCallback);
        return mTarget == del.mTarget && mMethodName == del.mMethodName;
    }

    public override int GetHashCode()
    {
        string name = methodName;
        return name != null ? name.GetHashCode() : 0;
    }

    /// <summary>
    /// Runs each delegate of the list in order; one-shot delegates are removed after running.
    /// A delegate may change the list while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list)
            if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.Equals(callback)) return existing;
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    /// <summary>
    /// Adds ev itself to the list and overwrites its oneShot. NGUI's Add instead puts a new copy of
    /// a named-method delegate, with its parameters, in the list and leaves ev unchanged.
    /// </summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
