// Stands in for the Unity engine: finds and calls script messages (Awake, Update, SendMessage...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most derived method of that name, taking one argument when withArg, else none.
        static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_cache.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                if (found != null)
                    break;
            }
            s_cache[key] = found;
            return found;
        }

        internal static bool Has(object target, string name) { return Find(target.GetType(), name, false) != null; }

        internal static object Invoke(object target, string name, object arg)
        {
            Send(target, name, arg, out object result);
            return result;
        }

        internal static bool Send(object target, string name, object arg)
        {
            return Send(target, name, arg, out object result);
        }

        static bool Send(object target, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = Find(target.GetType(), name, true);
            object[] args = new object[] { arg };
            if (m == null || (arg == null && Find(target.GetType(), name, false) != null))
            {
                MethodInfo none = Find(target.GetType(), name, false);
                if (none != null)
                {
                    m = none;
                    args = null;
                }
            }
            if (m == null)
                return false;
            if (args != null && arg == null && m.GetParameters()[0].ParameterType.IsValueType)
                args[0] = Activator.CreateInstance(m.GetParameters()[0].ParameterType);
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
