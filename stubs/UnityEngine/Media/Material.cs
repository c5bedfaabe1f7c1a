// Stands in for the Unity engine: UnityEngine.Material, keeping its shader, values and keywords (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a material's shader, property values and keywords in dictionaries so they can be read
    /// back; nothing is drawn. Unlike Unity, whose HasProperty asks the shader, this stub counts a
    /// property as present only once a value has been set for it.
    /// </summary>
    public class Material : Object
    {
        Dictionary<int, float> m_floats = new Dictionary<int, float>();
        Dictionary<int, Color> m_colors = new Dictionary<int, Color>();
        Dictionary<int, Vector4> m_vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> m_textures = new Dictionary<int, Texture>();
        Dictionary<int, Vector2> m_offsets = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> m_scales = new Dictionary<int, Vector2>();
        HashSet<string> m_keywords = new HashSet<string>();
        int m_renderQueue = -1;
        Material m_valuesOwner;

        static readonly int MainTex = Shader.PropertyToID("_MainTex");

        public Material(Shader shader)
        {
            this.shader = shader;
            m_valuesOwner = this;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        // A copy made by Instantiate starts sharing the original's values: its first change takes copies of its own.
        void Own()
        {
            if (!ReferenceEquals(m_valuesOwner, this)) CopyPropertiesFromMaterial(this);
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return m_renderQueue >= 0 || shader == null ? m_renderQueue : shader.renderQueue; } set { m_renderQueue = value; } }

        public Texture mainTexture { get { return GetTexture(MainTex); } set { SetTexture(MainTex, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(MainTex); } set { SetTextureOffset(MainTex, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(MainTex); } set { SetTextureScale(MainTex, value); } }

        // A property counts as present once the material holds a value for it.
        public bool HasProperty(int nameID)
        {
            return m_floats.ContainsKey(nameID) || m_colors.ContainsKey(nameID) || m_vectors.ContainsKey(nameID) || m_textures.ContainsKey(nameID);
        }

        public void SetFloat(int nameID, float value) { Own(); m_floats[nameID] = value; }

        public void SetColor(int nameID, Color value) { Own(); m_colors[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

        public void SetVector(int nameID, Vector4 value) { Own(); m_vectors[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }

        public void SetTexture(int nameID, Texture value) { Own(); m_textures[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public Texture GetTexture(int nameID) { Texture v; return m_textures.TryGetValue(nameID, out v) ? v : null; }

        public void SetTextureOffset(int nameID, Vector2 value) { Own(); m_offsets[nameID] = value; }
        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public Vector2 GetTextureOffset(int nameID) { Vector2 v; return m_offsets.TryGetValue(nameID, out v) ? v : Vector2.zero; }
        public void SetTextureScale(int nameID, Vector2 value) { Own(); m_scales[nameID] = value; }
        public Vector2 GetTextureScale(int nameID) { Vector2 v; return m_scales.TryGetValue(nameID, out v) ? v : Vector2.one; }

        public void EnableKeyword(string keyword) { Own(); m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { Own(); m_keywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_floats = new Dictionary<int, float>(mat.m_floats);
            m_colors = new Dictionary<int, Color>(mat.m_colors);
            m_vectors = new Dictionary<int, Vector4>(mat.m_vectors);
            m_textures = new Dictionary<int, Texture>(mat.m_textures);
            m_offsets = new Dictionary<int, Vector2>(mat.m_offsets);
            m_scales = new Dictionary<int, Vector2>(mat.m_scales);
            m_keywords = new HashSet<string>(mat.m_keywords);
            m_renderQueue = mat.m_renderQueue;
            m_valuesOwner = this;
        }
    }
}
