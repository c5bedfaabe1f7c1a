// Stands in for the Unity engine: blank stand-ins for prefabs that are not on disk, with the fields a prefab would have wired.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 2;

        internal static GameObject Prefab(string name, Type type)
        {
            Engine.BeginAssets();
            try
            {
                GameObject go = new GameObject(name);
                go.m_placeholder = true;
                if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type))
                    AddFilled(go, type, 0);
                return go;
            }
            finally
            {
                Engine.EndAssets();
            }
        }

        internal static Component AddFilled(GameObject go, Type type) { return AddFilled(go, type, 0); }

        static Component AddFilled(GameObject go, Type type, int depth)
        {
            Component c;
            bool asset = go.m_isAsset && !Engine.CreatingAssets;
            if (asset)
                Engine.BeginAssets();
            Engine.BeginDefer();
            try
            {
                c = go.AddComponent(type);
                if (depth < MaxDepth)
                    Fill(c, depth);
            }
            finally
            {
                Engine.EndDefer();
                if (asset)
                    Engine.EndAssets();
            }
            if (!go.m_isAsset)
                Engine.Sync(go);
            return c;
        }

        // Gives each serialized field left empty a blank object: a child GameObject, its Transform or a component on it, text, empty arrays and lists.
        static void Fill(Component c, int depth)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
                        continue;
                    object value = f.GetValue(c);
                    if (value != null && !(value is Object o && !Object.IsAlive(o)))
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject))
                        f.SetValue(c, Child(c.gameObject, f.Name));
                    else if (ft == typeof(Transform))
                        f.SetValue(c, Child(c.gameObject, f.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && !ft.IsInstanceOfType(c))
                        f.SetValue(c, AddFilled(Child(c.gameObject, f.Name), ft, depth + 1));
                    else if (ft == typeof(TextAsset))
                        f.SetValue(c, Assets.TextFile(f.Name) ?? Assets.TextFile(f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name) ?? new TextAsset(""));
                    else if (ft == typeof(string))
                        f.SetValue(c, "");
                    else if (ft.IsArray)
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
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
