// The pieces the host builds scenes from: root objects, children with a script, UI roots with their camera, prefabs,
// and field wiring. The project's scripts are named as a scene file names them, so a scene builds with whatever part
// of src/ is in the build; a script not in it is reported once and left out of the scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static class SceneKit
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<string, Type> s_scripts = new Dictionary<string, Type>();
        static Type[] s_types;

        /// <summary>
        /// The class of that name (full name or last part) in the project or in the SDK stand-ins it uses (the audio
        /// toolkit's AudioController), null when it is not in the build.
        /// </summary>
        public static Type Script(string name)
        {
            Type type;
            if (s_scripts.TryGetValue(name, out type))
                return type;
            if (s_types == null)
            {
                var types = new List<Type>(Assembly.Load("Game").GetTypes());
                types.AddRange(Assembly.Load("Plugins").GetTypes());
                s_types = types.ToArray();
            }
            Type[] all = s_types;
            type = Array.Find(all, t => t.FullName == name) ?? Array.Find(all, t => t.Name == name && !t.IsNested);
            if (type == null)
                Debug.LogWarning("[host] " + name + " is not in the build (LeftOut.props says why); the scene goes on without it.");
            s_scripts[name] = type;
            return type;
        }

        public static Component Add(GameObject go, string script)
        {
            Type type = Script(script);
            return type == null ? null : go.AddComponent(type);
        }

        public static Component Root(string name, string script)
        {
            return Add(new GameObject(name), script);
        }

        public static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            return ChildObject(parent, name).AddComponent<T>();
        }

        public static Component Child(GameObject parent, string name, string script)
        {
            return Add(ChildObject(parent, name), script);
        }

        static GameObject ChildObject(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.layer = parent.layer;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// An NGUI root on the UI layer with its camera, as each scene's UI has.
        /// </summary>
        public static GameObject UIRoot(string name)
        {
            var root = Root<UIRoot>(name).gameObject;
            root.layer = LayerMask.NameToLayer("UILayer");
            var camera = Child<Camera>(root, "Camera");
            // NGUI's UI camera: orthographic, its size 1 spanning the root's scaled height.
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            camera.gameObject.AddComponent<UICamera>();
            Add(camera.gameObject, "UICameraSingleton");
            return root;
        }

        /// <summary>
        /// A prefab the scene refers to. There is no art in data/, so the engine gives a blank one whose fields
        /// (children, labels, buttons) are filled and named after the fields.
        /// </summary>
        public static Component Prefab(string script, string name)
        {
            Type type = Script(script);
            return type == null ? null : Resources.Load(name, type) as Component;
        }

        public static GameObject PrefabObject(string script, string name)
        {
            Component prefab = Prefab(script, name);
            return prefab == null ? null : prefab.gameObject;
        }

        /// <summary>
        /// A part of the owner prefab that the code lists (a slot of a row): a blank prefab of its own named name, put
        /// under the owner so that a copy of the owner copies it.
        /// </summary>
        public static Component Part(Component owner, string script, string name)
        {
            Component part = Prefab(script, name);
            if (part != null && owner != null)
                part.transform.SetParent(owner.transform, false);
            return part;
        }

        /// <summary>
        /// The owner's field holds a prefab the code copies (a dialog it opens): the blank object filled in as part of
        /// the owner is dropped and the field gets a prefab of its own, so the owner's copy does not show it.
        /// </summary>
        public static Component OwnPrefab(Component owner, string field, string script)
        {
            var blank = Get<Component>(owner, field);
            if (blank != null && blank.transform.parent != null)
                Object.DestroyImmediate(blank.gameObject);
            Component prefab = Prefab(script, script);
            Set(owner, field, prefab);
            return prefab;
        }

        /// <summary>
        /// A scene object made from such a prefab, under parent (a root when null).
        /// </summary>
        public static Component Place(GameObject parent, string script, string name)
        {
            Component prefab = Prefab(script, name);
            if (prefab == null)
                return null;
            var copy = Object.Instantiate(prefab);
            copy.name = name;
            if (parent != null)
            {
                copy.gameObject.layer = parent.layer;
                copy.transform.SetParent(parent.transform, false);
            }
            return copy;
        }

        public static T Get<T>(Component owner, string field) where T : class
        {
            FieldInfo info = Field(owner, field);
            return info == null ? null : info.GetValue(owner) as T;
        }

        public static void Set(Component owner, string field, object value)
        {
            FieldInfo info = Field(owner, field);
            if (info != null)
                info.SetValue(owner, value);
        }

        static FieldInfo Field(Component owner, string field)
        {
            if (owner == null)
                return null;
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, FieldFlags | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info;
            }
            Debug.LogWarning("[host] " + owner.GetType().Name + " has no field " + field + ".");
            return null;
        }

        /// <summary>
        /// The object's own UIButton, added when it has none (a prefab whose object itself is the button).
        /// </summary>
        public static UIButton ButtonOf(GameObject go)
        {
            return go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
        }

        /// <summary>
        /// The button's click calls method(button's object) on target, as an NGUI On Click entry set in the editor.
        /// </summary>
        public static void OnClick(UIButton button, Component target, string method)
        {
            if (button == null || !(target is MonoBehaviour))
                return;
            var call = new EventDelegate((MonoBehaviour)target, method);
            // The handler's one parameter: the button itself where it takes a component (OnClickButton(UIButton)), else its object.
            if (call.parameters.Length == 1)
                call.parameters[0].obj = typeof(Component).IsAssignableFrom(call.parameters[0].expectedType) ? (Object)button : button.gameObject;
            EventDelegate.Add(button.onClick, call);
        }

        public static void OnChange(UIInput input, Component target, string method)
        {
            if (input != null && target is MonoBehaviour)
                EventDelegate.Add(input.onChange, new EventDelegate((MonoBehaviour)target, method));
        }

        public static void OnChange(UIToggle toggle, Component target, string method)
        {
            if (toggle == null || !(target is MonoBehaviour))
                return;
            var call = new EventDelegate((MonoBehaviour)target, method);
            if (call.parameters.Length == 1)
                call.parameters[0].obj = toggle.gameObject;
            EventDelegate.Add(toggle.onChange, call);
        }

        /// <summary>
        /// Gives each empty prefab field of the owner (a component or GameObject, public or [SerializeField]) the
        /// prefab of the field's name, as a scene holding a dialog container has them all set.
        /// </summary>
        public static void Prefabs(Component owner)
        {
            if (owner == null)
                return;
            for (Type t = owner.GetType(); t != null && t.Assembly == owner.GetType().Assembly; t = t.BaseType)
                foreach (FieldInfo info in t.GetFields(FieldFlags | BindingFlags.DeclaredOnly))
                {
                    bool serialized = info.IsPublic || info.IsDefined(typeof(SerializeField), false);
                    bool prefab = info.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(info.FieldType)
                        && !info.FieldType.IsAbstract && !typeof(Transform).IsAssignableFrom(info.FieldType));
                    if (serialized && prefab && info.GetValue(owner) as Object == null)
                        info.SetValue(owner, Resources.Load(info.Name, info.FieldType == typeof(GameObject) ? typeof(GameObject) : info.FieldType));
                }
        }

        /// <summary>
        /// Puts the objects of the owner's fields parts under the object of its field group.
        /// </summary>
        public static void Group(Component owner, string group, params string[] parts)
        {
            var parent = FieldObject(owner, group);
            if (parent == null)
                return;
            foreach (string part in parts)
            {
                var child = FieldObject(owner, part);
                if (child != null)
                    child.transform.SetParent(parent.transform, false);
            }
        }

        public static void Hide(Component owner, string field)
        {
            var go = FieldObject(owner, field);
            if (go != null)
                go.SetActive(false);
        }

        // The object a field holds: a GameObject, or the one a component sits on.
        static GameObject FieldObject(Component owner, string field)
        {
            FieldInfo info = Field(owner, field);
            object value = info == null ? null : info.GetValue(owner);
            return value as GameObject ?? (value as Component)?.gameObject;
        }

        /// <summary>
        /// The label shown on a button: moved under it, so the screen lists them together.
        /// </summary>
        public static void Label(UIButton button, UILabel label)
        {
            if (button != null && label != null)
                label.transform.SetParent(button.transform, false);
        }
    }
}
