// Stands in for the Unity engine: UnityEngine.Shader, a named shader and the global shader values (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, Vector4> s_globalVectors = new Dictionary<int, Vector4>();

        /// <summary>
        /// This can be set here, though Unity's Shader.renderQueue is read-only.
        /// Material.renderQueue falls back to this value while its own is negative.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        // No shader files exist: any name finds a blank shader of that name.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                int id;
                if (!s_ids.TryGetValue(name, out id))
                {
                    id = s_ids.Count + 1;
                    s_ids[name] = id;
                }
                return id;
            }
        }

        public static void SetGlobalVector(int nameID, Vector4 value) { s_globalVectors[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalColor(int nameID, Color value) { SetGlobalVector(nameID, value); }
        public static void SetGlobalColor(string name, Color value) { SetGlobalVector(name, value); }
    }
}
