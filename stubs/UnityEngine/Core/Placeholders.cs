// Stands in for the Unity engine: blank stand-ins for prefabs that are not on disk, with the fields a prefab would have wired.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Prefab(string name, Type type)
        {
            EngineLoop.BeginAssets();
            try
            {
                GameObject go = new GameObject(name);
                go.m_placeholder = true;
                if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type))
                    AddFilled(go, type);
                return go;
            }
            finally
            {
                EngineLoop.EndAssets();
            }
        }

        // Called with each component a blank prefab is given, once its fields are filled (the host wires its buttons).
        internal static Action<Component> Made;

        internal static Component AddFilled(GameObject go, Type type) { return AddFilled(go, type, new List<object>()); }

        // path: the objects being filled above this one; a field whose type is one of theirs refers back to it (a
        // component) or stays empty (a plain class), so a cycle of types ends.
        static Component AddFilled(GameObject go, Type type, List<object> path)
        {
            Component c;
            bool asset = go.m_isAsset && !EngineLoop.CreatingAssets;
            if (asset)
                EngineLoop.BeginAssets();
            EngineLoop.BeginDefer();
            try
            {
                c = go.AddComponent(type);
                path.Add(c);
                Fill(c, c.GetType(), c.gameObject, path);
                path.RemoveAt(path.Count - 1);
                Made?.Invoke(c);
            }
            finally
            {
                EngineLoop.EndDefer();
                if (asset)
                    EngineLoop.EndAssets();
            }
            if (!go.m_isAsset)
                EngineLoop.Sync(go);
            return c;
        }

        // Gives each serialized field left empty what the engine's serializer gives it, as deep as the fields go: a
        // child GameObject, its Transform or a filled component on it, text, an instance of a [Serializable] class,
        // empty arrays and lists.
        static void Fill(object target, Type type, GameObject owner, List<object> path)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
                        continue;
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (value != null && !(value is Object o && !Object.IsAlive(o)))
                    {
                        if (value is Array array && IsPlain(ft.GetElementType()) && !ft.GetElementType().IsValueType)
                        {
                            // The serializer never leaves an element of a [Serializable] class empty.
                            for (int i = 0; i < array.Length; i++)
                                if (array.GetValue(i) == null && !path.Exists(p => p.GetType() == ft.GetElementType()))
                                {
                                    object element = Activator.CreateInstance(ft.GetElementType(), true);
                                    FillPlain(element, owner, path);
                                    array.SetValue(element, i);
                                }
                        }
                        else if (IsPlain(ft) && !path.Contains(value))
                        {
                            FillPlain(value, owner, path);
                            if (ft.IsValueType)
                                f.SetValue(target, value);
                        }
                        continue;
                    }
                    if (ft == typeof(GameObject))
                        f.SetValue(target, Child(owner, f.Name));
                    else if (ft == typeof(Transform))
                        f.SetValue(target, Child(owner, f.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && !ft.IsInstanceOfType(target))
                    {
                        object above = path.Find(p => p.GetType() == ft);
                        f.SetValue(target, above ?? AddFilled(Child(owner, f.Name), ft, path));
                    }
                    else if (ft == typeof(TextAsset))
                        f.SetValue(target, Assets.TextFile(f.Name) ?? Assets.TextFile(f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name) ?? new TextAsset(""));
                    else if (ft == typeof(string))
                        f.SetValue(target, "");
                    else if (ft.IsArray)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(target, Activator.CreateInstance(ft));
                    else if (IsPlain(ft) && !path.Exists(p => p.GetType() == ft))
                    {
                        object plain = Activator.CreateInstance(ft, true);
                        FillPlain(plain, owner, path);
                        f.SetValue(target, plain);
                    }
                }
        }

        static void FillPlain(object plain, GameObject owner, List<object> path)
        {
            path.Add(plain);
            Fill(plain, plain.GetType(), owner, path);
            path.RemoveAt(path.Count - 1);
        }

        // A [Serializable] class or struct of the project's own that the serializer makes and fills (not a generic one,
        // not an engine object, a delegate or a primitive).
        static bool IsPlain(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && !type.IsAbstract
                && !type.IsGenericType && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && type.Assembly != typeof(Object).Assembly
                && (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
