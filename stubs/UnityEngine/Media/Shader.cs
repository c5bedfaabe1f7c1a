// Stands in for the Unity engine: UnityEngine.Shader, a named shader and the global shader values (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, Vector4> s_globalVectors = new Dictionary<int, Vector4>();
        static readonly Dictionary<int, float> s_globalFloats = new Dictionary<int, float>();
        static readonly Dictionary<int, Texture> s_globalTextures = new Dictionary<int, Texture>();

        public int renderQueue { get; set; } = 2000;
        public int maximumLOD { get; set; }
        public bool isSupported { get { return true; } }

        public static int globalMaximumLOD { get; set; }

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
        public static Vector4 GetGlobalVector(int nameID) { Vector4 v; return s_globalVectors.TryGetValue(nameID, out v) ? v : Vector4.zero; }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static void SetGlobalColor(int nameID, Color value) { SetGlobalVector(nameID, value); }
        public static void SetGlobalColor(string name, Color value) { SetGlobalVector(name, value); }
        public static Color GetGlobalColor(int nameID) { return GetGlobalVector(nameID); }
        public static Color GetGlobalColor(string name) { return GetGlobalVector(name); }
        public static void SetGlobalFloat(int nameID, float value) { s_globalFloats[nameID] = value; }
        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static float GetGlobalFloat(int nameID) { float v; return s_globalFloats.TryGetValue(nameID, out v) ? v : 0f; }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static void SetGlobalTexture(int nameID, Texture value) { s_globalTextures[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { SetGlobalTexture(PropertyToID(name), value); }
    }
}
