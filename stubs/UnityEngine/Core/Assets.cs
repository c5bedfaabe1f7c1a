// Stands in for the Unity engine: finds assets by name among what the host registered and the files under the data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class Assets
    {
        static readonly string[] s_extensions = { "", ".txt", ".bytes", ".csv", ".tsv", ".json", ".xml", ".dat" };
        static readonly Dictionary<string, Func<Object>> s_makers = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Register(string name, Func<Object> make)
        {
            s_makers[name] = make;
            s_made.Remove(name);
        }

        static string Leaf(string name)
        {
            int slash = name.LastIndexOf('/');
            return slash < 0 ? name : name.Substring(slash + 1);
        }

        static string StripExtension(string name)
        {
            string leaf = Leaf(name);
            int dot = leaf.LastIndexOf('.');
            return dot <= 0 ? name : name.Substring(0, name.Length - (leaf.Length - dot));
        }

        // A file under dir named name, with or without a usual extension; null when there is none.
        internal static string FindFile(string dir, string name)
        {
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(name))
                return null;
            foreach (string ext in s_extensions)
            {
                string path = Path.Combine(dir, name + ext);
                if (File.Exists(path))
                    return path;
            }
            return null;
        }

        internal static TextAsset TextFile(string name)
        {
            string path = FindFile(Path.Combine(Application.dataPath, "Resources"), name) ?? FindFile(Application.dataPath, name);
            return path == null ? null : new TextAsset(Leaf(StripExtension(name)), File.ReadAllBytes(path));
        }

        static Object Registered(string name)
        {
            string key = s_makers.ContainsKey(name) ? name : s_makers.ContainsKey(Leaf(name)) ? Leaf(name) : null;
            if (key == null)
                key = s_makers.ContainsKey(StripExtension(name)) ? StripExtension(name) : s_makers.ContainsKey(Leaf(StripExtension(name))) ? Leaf(StripExtension(name)) : null;
            if (key == null)
                return null;
            if (!s_made.TryGetValue(key, out Object made) || !Object.IsAlive(made))
            {
                Engine.BeginAssets();
                try
                {
                    made = s_makers[key]();
                }
                finally
                {
                    Engine.EndAssets();
                }
                s_made[key] = made;
            }
            return made;
        }

        static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o))
                return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return null;
        }

        // The kind of asset a name like "ui/icon.png" stands for, when the caller asks for any Object.
        static Type FromExtension(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".prefab": return typeof(GameObject);
                case ".png": case ".jpg": case ".tga": case ".psd": return typeof(Texture2D);
                case ".mat": return typeof(Material);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".anim": return typeof(AnimationClip);
                default: return typeof(Object);
            }
        }

        // What the engine would load for that name: a registered asset, a text file, else a blank placeholder.
        internal static Object Load(string name, Type type, Func<string, TextAsset> findText)
        {
            if (type == null || type == typeof(Object))
                type = FromExtension(name);
            Object found = As(Registered(name), type);
            if (found != null)
                return found;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = findText(name);
                if (text != null)
                    return text;
            }
            string key = type.FullName + ":" + name;
            if (s_made.TryGetValue(key, out Object blank) && Object.IsAlive(blank))
                return As(blank, type);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                blank = Placeholders.Prefab(Leaf(StripExtension(name)), type);
            else if (type == typeof(TextAsset))
                blank = new TextAsset(Leaf(StripExtension(name)), new byte[0]);
            else if (type.IsAssignableFrom(typeof(Texture2D)))
                blank = new Texture2D(2, 2) { name = Leaf(StripExtension(name)) };
            else if (type == typeof(Material))
                blank = new Material((Shader)null) { name = Leaf(StripExtension(name)) };
            else if (!type.IsAbstract)
            {
                try
                {
                    blank = (Object)Activator.CreateInstance(type, true);
                    blank.name = Leaf(StripExtension(name));
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            if (blank == null)
                return null;
            s_made[key] = blank;
            return As(blank, type);
        }

        internal static IEnumerable<Object> LiveAndAssets()
        {
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                yield return go;
                foreach (Component c in go.m_components.ToArray())
                    yield return c;
            }
            foreach (Object o in s_made.Values)
                if (Object.IsAlive(o))
                    yield return o;
        }
    }
}
