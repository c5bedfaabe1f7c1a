// What the game's prefabs hold beside their fields: the On Click (and On Submit) entries set in the editor, dialogs kept
// as prefabs of their own, objects saved hidden, fields saved empty. Applied by the engine to each component of a blank
// prefab when the prefab is made (never at tap time), so each copy of it has them.
// One general rule: a script's OnButtonClick(GameObject) gets the clicks of each button field it compares the target with.
// The rest by script name: a part adds its own in a file of its own (host/Wiring<Part>.cs, `public static partial class
// Wiring`) with a field such as `static readonly bool s_shop = For("ShopDialog", dialog => ...);`.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Wiring
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static Dictionary<string, List<Action<Component>>> s_scripts;
        static readonly HashSet<string> s_making = new HashSet<string>();

        // Runs the field initializers of every part's file (their For calls) before the first prefab.
        static Wiring() { }

        public static void Register()
        {
            UnityEngine.Host.PlaceholderMade = Made;
        }

        /// <summary>
        /// The wiring of the script of that name (or a base class of it), run when a blank prefab gets it.
        /// </summary>
        public static bool For(string script, Action<Component> wire)
        {
            if (s_scripts == null)
                s_scripts = new Dictionary<string, List<Action<Component>>>();
            List<Action<Component>> list;
            if (!s_scripts.TryGetValue(script, out list))
                s_scripts[script] = list = new List<Action<Component>>();
            list.Add(wire);
            return true;
        }

        static void Made(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly.GetName().Name != "Game")
                return;
            ButtonHandler(c);
            OwnPrefabs(c);
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                List<Action<Component>> list;
                if (s_scripts != null && s_scripts.TryGetValue(t.Name, out list))
                    foreach (Action<Component> wire in list)
                        wire(c);
            }
        }

        /// <summary>
        /// The common shape: OnButtonClick(GameObject target) compares target with its button fields; each button field
        /// (UIButton, or an object whose name says button) that it reads gets On Click → OnButtonClick(its object).
        /// </summary>
        static void ButtonHandler(Component c)
        {
            MethodInfo handler = null;
            for (Type t = c.GetType(); t != null && handler == null && t != typeof(MonoBehaviour); t = t.BaseType)
                handler = t.GetMethod("OnButtonClick", FieldFlags, null, new[] { typeof(GameObject) }, null);
            if (handler == null)
                return;
            foreach (FieldInfo field in FieldsRead(handler))
            {
                object value = field.GetValue(c);
                foreach (object one in value is Array array ? (System.Collections.IEnumerable)array : new[] { value })
                {
                    UIButton button = one as UIButton;
                    if (button == null && IsButtonName(field.Name))
                    {
                        var go = one as GameObject ?? (one as Component)?.gameObject;
                        if (go != null)
                            button = SceneKit.ButtonOf(go);
                    }
                    if (button != null)
                        SceneKit.OnClick(button, c, "OnButtonClick");
                }
            }
        }

        static bool IsButtonName(string name)
        {
            string lower = name.ToLowerInvariant();
            return lower.Contains("button") || lower.EndsWith("btn");
        }

        // The instance fields of the method's class that its code loads (ldfld).
        static List<FieldInfo> FieldsRead(MethodInfo method)
        {
            var fields = new List<FieldInfo>();
            byte[] il = method.GetMethodBody()?.GetILAsByteArray();
            if (il == null)
                return fields;
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x7B)
                    continue;
                try
                {
                    FieldInfo field = method.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
                    if (field != null && !field.IsStatic && field.DeclaringType.IsAssignableFrom(method.ReflectedType) && !fields.Contains(field))
                        fields.Add(field);
                }
                catch (ArgumentException)
                {
                }
            }
            return fields;
        }

        /// <summary>
        /// A field named as a prefab (…Prefab, …Pref, the code's …Prefeb) holds a dialog the code copies: a prefab of its own, not a part of
        /// this one shown with it.
        /// </summary>
        static void OwnPrefabs(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(FieldFlags))
                {
                    string lower = field.Name.ToLowerInvariant();
                    if (lower.EndsWith("prefab") || lower.EndsWith("pref") || lower.EndsWith("prefeb"))
                        OwnPrefab(c, field.Name);
                }
        }

        /// <summary>
        /// The field's blank part is dropped and the field holds a prefab of its own (named after its script, or after
        /// the field for a plain object).
        /// </summary>
        public static void OwnPrefab(Component owner, string field)
        {
            FieldInfo info = null;
            for (Type t = owner.GetType(); t != null && info == null; t = t.BaseType)
                info = t.GetField(field, FieldFlags);
            if (info == null)
                return;
            var value = info.GetValue(owner) as Object;
            var blank = value as GameObject ?? (value as Component)?.gameObject;
            bool component = typeof(Component).IsAssignableFrom(info.FieldType) && !typeof(Transform).IsAssignableFrom(info.FieldType);
            if (blank == null || blank.transform.parent == null || (!component && info.FieldType != typeof(GameObject)))
                return;
            string name = component ? info.FieldType.Name : field;
            Object.DestroyImmediate(blank);
            if (!s_making.Add(name))
                return;
            try
            {
                info.SetValue(owner, Resources.Load(name, component ? info.FieldType : typeof(GameObject)));
            }
            finally
            {
                s_making.Remove(name);
            }
        }

        /// <summary>
        /// A field the prefab leaves empty: its blank part goes.
        /// </summary>
        public static void Empty(Component owner, string field)
        {
            var value = SceneKit.Get<Object>(owner, field);
            var blank = value as GameObject ?? (value as Component)?.gameObject;
            if (blank != null && blank.transform.parent != null)
                Object.DestroyImmediate(blank);
            SceneKit.Set(owner, field, null);
        }

        /// <summary>
        /// An array field the code indexes with a fixed count: count parts of the element's script under the owner.
        /// </summary>
        public static void Elements(Component owner, string field, int count)
        {
            FieldInfo info = null;
            for (Type t = owner.GetType(); t != null && info == null; t = t.BaseType)
                info = t.GetField(field, FieldFlags);
            if (info == null || !info.FieldType.IsArray)
                return;
            Type element = info.FieldType.GetElementType();
            Array parts = Array.CreateInstance(element, count);
            for (int i = 0; i < count; i++)
            {
                var go = new GameObject(field + i);
                go.layer = owner.gameObject.layer;
                go.transform.SetParent(owner.transform, false);
                object part = element == typeof(GameObject) ? go : element == typeof(Transform) ? go.transform
                    : (object)UnityEngine.Host.AddFilled(go, element);
                parts.SetValue(part, i);
            }
            info.SetValue(owner, parts);
        }

        /// <summary>
        /// An array field whose parts have scripts of their own (derived from its element type): one part each.
        /// </summary>
        public static void Parts(Component owner, string field, params string[] scripts)
        {
            FieldInfo info = null;
            for (Type t = owner.GetType(); t != null && info == null; t = t.BaseType)
                info = t.GetField(field, FieldFlags);
            if (info == null || !info.FieldType.IsArray)
                return;
            Array parts = Array.CreateInstance(info.FieldType.GetElementType(), scripts.Length);
            for (int i = 0; i < scripts.Length; i++)
            {
                var go = new GameObject(field + i);
                go.layer = owner.gameObject.layer;
                go.transform.SetParent(owner.transform, false);
                parts.SetValue(UnityEngine.Host.AddFilled(go, SceneKit.Script(scripts[i])), i);
            }
            info.SetValue(owner, parts);
        }

        /// <summary>
        /// The button of the owner's field calls the owner's method (no argument, or the button's object).
        /// </summary>
        public static void Click(Component owner, string button, string method)
        {
            SceneKit.OnClick(SceneKit.Get<UIButton>(owner, button), owner, method);
        }

        /// <summary>
        /// A button the prefab has that no field names: a child of the owner's field object (the owner when null).
        /// </summary>
        public static UIButton NewButton(Component owner, string under, string name, string method)
        {
            var parent = under == null ? owner.gameObject : SceneKit.Get<GameObject>(owner, under) ?? SceneKit.Get<Component>(owner, under)?.gameObject;
            if (parent == null)
                return null;
            var go = new GameObject(name);
            go.layer = parent.layer;
            go.transform.SetParent(parent.transform, false);
            var button = go.AddComponent<UIButton>();
            SceneKit.OnClick(button, owner, method);
            return button;
        }
    }
}
