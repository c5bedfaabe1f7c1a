// Stands in for the Unity engine: Instantiate, copying a hierarchy and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            EngineLoop.BeginDefer();
            try
            {
                root = Copy(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Value is Component c && !(c is Transform))
                        Remap(c, map);
                if (parent != null)
                    root.transform.SetParent(parent, worldSpace);
                if (placement != null)
                {
                    root.transform.position = placement.Item1;
                    root.transform.rotation = placement.Item2;
                }
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            EngineLoop.Sync(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_placeholder = source.m_placeholder;
            go.transform.CopyLocal(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = (Component)c.CloneShallow();
                copy.m_gameObject = go;
                (copy as MonoBehaviour)?.ResetForClone();
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        // Points the copy's references into the copied hierarchy; arrays and lists get their own copies, and
        // serializable plain objects (an NGUI EventDelegate and its parameters) are copied by value, as the engine does.
        // A readonly field and a dictionary are never serialized: the copy holds what its own constructor gives it, as the
        // engine's does.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            RemapFields(c, c.GetType(), map, 0, c is MonoBehaviour ? Activator.CreateInstance(c.GetType(), true) : null);
        }

        static void RemapFields(object target, Type type, Dictionary<Object, Object> map, int depth, object fresh = null)
        {
            // Every instance field is remapped, including private fields without SerializeField;
            // Unity copies only serialized fields and leaves the others as the new instance's own
            // constructor sets them.
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    bool neverSerialized = f.IsInitOnly || typeof(IDictionary).IsAssignableFrom(f.FieldType);
                    if (neverSerialized && fresh != null)
                        f.SetValue(target, f.GetValue(fresh));
                    if (neverSerialized || f.IsLiteral)
                        continue;
                    object value = f.GetValue(target);
                    object mapped = RemapValue(value, map, depth);
                    if (!ReferenceEquals(mapped, value))
                        f.SetValue(target, mapped);
                }
        }

        static object RemapValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(RemapValue(copy.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list)
                    copy.Add(RemapValue(e, map, depth));
                return copy;
            }
            // Serializable plain objects are copied by value only four levels deep here (depth 0
            // to 3), while Unity's serializer goes down ten levels.
            if (value != null && depth < 4 && IsSerializedByValue(value.GetType()))
            {
                object copy = MemberwiseCopy(value);
                RemapFields(copy, copy.GetType(), map, depth + 1);
                return copy;
            }
            return value;
        }

        static bool IsSerializedByValue(Type type)
        {
            return (type.IsClass || type.IsValueType) && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly && type.Assembly != typeof(Object).Assembly;
        }

        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object MemberwiseCopy(object value) { return s_memberwiseClone.Invoke(value, null); }
    }
}
