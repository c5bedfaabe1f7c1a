/*
 * Keeps a list of visual variations of a scene and applies one of them. Applying activates that
 * variation's root object and deactivates the others, copies its fog, ambient, skybox and
 * reflection values into RenderSettings, and swaps in its lightmaps. It then runs its shader,
 * texture and grass material remaps, in that order. At runtime Awake uses the engine's
 * NextLevelVariation when it is not -1, and the serialized selection otherwise. It then lets a
 * SceneTimeVariationScript in the scene apply its time-based variation. The component also runs in
 * the editor, but Awake does nothing while Util.IsEditMode is true.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Script
{
    [ExecuteInEditMode]
    public class SceneVariationScript : MonoBehaviour {
        /// <summary>
        /// Pairs the two textures that GetLightmapDatas copies into a LightmapData. The string
        /// properties are not read by that conversion.
        /// </summary>
        [Serializable]
        public class MyLightmapData {
            
            public string m_lightmapNear { get; set; }
            public Texture2D lightmapNear;
            public string m_lightmapFar { get; set; }
            public Texture2D lightmapFar;
        }

        /// <summary>
        /// Each value is used as an index into ShaderNames, so the enum and the array must keep the
        /// same order and length (22 entries, 0 to 21). Transparent_Object_Lava takes 7 implicitly,
        /// as the member after 6.
        /// </summary>
        public enum ShaderNameTypes {
            Landscape = 0,
            Object = 1,
            Object_cutoff_no_branch = 2,
            Object_no_branch = 3,
            Object_Grass = 4,
            Object_Grass_no_branch = 5,
            Object_Lava = 6,
            Transparent_Object_Lava,
            Additive = 8,
            Additive2 = 9,
            AdditiveMultiply = 10,
            AlphaBlended = 11,
            AlphaBlended2 = 12,
            Disperse_AlphaBlended = 13,
            Mask_Additive = 14,
            Mask_Additive2 = 15,
            Mask_AlphaBlended = 16,
            Mask_AlphaBlended2 = 17,
            Mask_Multiply = 18,
            Multiply = 19,
            Multiply2 = 20,
            Particle_Object = 21,
        }

        /// <summary>
        /// Shader.Find names indexed by ShaderNameTypes. Adding a shader means adding an enum
        /// member and an entry at the matching position.
        /// </summary>
        public static readonly string[] ShaderNames = new string[] {
            "RPG/Object/Landscape",
            "RPG/Object/Object (Transparent)",
            "RPG/Object/Object cutoff no branch(Transparent)",
            "RPG/Object/Object no branch(Transparent)",
            "RPG/Object/Object Grass (Transparent)",
            "RPG/Object/Object Grass no branch(Transparent)",
            "RPG/Object/Object Lava (Transparent)",
            "RPG/Object/Transparent Object Lava",
            "RPG/Particles/Additive",
            "RPG/Particles/Additive2",
            "RPG/Particles/AdditiveMultiply",
            "RPG/Particles/Alpha Blended",
            "RPG/Particles/Alpha Blended2",
            "RPG/Particles/Disperse Alpha Blended",
            "RPG/Particles/Mask Additive",
            "RPG/Particles/Mask Additive2",
            "RPG/Particles/Mask Alpha Blended",
            "RPG/Particles/Mask Alpha Blended2",
            "RPG/Particles/Mask Multiply",
            "RPG/Particles/Multiply",
            "RPG/Particles/Multiply2",
            "RPG/Particles/Particle Object",
        };

        /// <summary>
        /// Texture and colour overrides for one material within a variation. Apply writes only the
        /// properties that the material's current shader exposes.
        /// </summary>
        [Serializable]
        public class TextureRemap {

            public string m_remapTexture { get; set; } 
            public Material material;
            public Texture2D remapTexture;
            public Color remapColor = Color.white;
            public Color remapColor2 = Color.white;
            public Color remapColor3 = Color.white;
            public float remapLightmapIntensity = 1.0f;
            public Color remapLavaColor = Color.white;
            public float remapLavaIntensity = 1.0f;

            /// <summary>
            /// Does nothing unless both material and remapTexture are set, so a colour-only
            /// override with no texture is skipped entirely. The main colour goes to the first of
            /// MainColor, MainColor1 or TintColor that exists, checked in that order. The second
            /// colour, third colour, lava values and lightmap intensity each go only to their own
            /// property when present. The texture is assigned last, through mainTexture. Changes
            /// are made on the Material object itself, so every renderer using that material shows
            /// them.
            /// </summary>
            public void Apply() {
                if (material == null || remapTexture == null) {
                    return;
                }

                if (material.HasProperty(ShaderProperties.MainColorProperty)) {
                    material.SetColor(ShaderProperties.MainColorProperty, this.remapColor);
                } else if (material.HasProperty(ShaderProperties.MainColor1Property)) {
                    material.SetColor(ShaderProperties.MainColor1Property, this.remapColor);
                } else if (material.HasProperty(ShaderProperties.TintColorProperty)) {
                    material.SetColor(ShaderProperties.TintColorProperty, this.remapColor);
                }
                
                if (material.HasProperty(ShaderProperties.MainColor2Property)) {
                    material.SetColor(ShaderProperties.MainColor2Property, this.remapColor2);
                }
                if (material.HasProperty(ShaderProperties.MainColor3Property)) {
                    material.SetColor(ShaderProperties.MainColor3Property, this.remapColor3);
                }
                if (material.HasProperty(ShaderProperties.LavaColorProperty)) {
                    material.SetColor(ShaderProperties.LavaColorProperty, this.remapLavaColor);
                }
                if (material.HasProperty(ShaderProperties.LavaIntensityProperty)) {
                    material.SetFloat(ShaderProperties.LavaIntensityProperty, this.remapLavaIntensity);
                }

                if (material.HasProperty(ShaderProperties.LightmapIntensityProperty)) {
                    material.SetFloat(ShaderProperties.LightmapIntensityProperty, this.remapLightmapIntensity);
                }

                material.mainTexture = this.remapTexture;
            }
        }

        [Serializable]
        public class GrassRemap {
            public Material material;
            public Vector3 windAxis;
            public Vector4 windParameter;

            /// <summary>
            /// Skips materials whose shader lacks WindAxis. WindParameter is set whenever WindAxis
            /// exists, with no separate check of its own.
            /// </summary>
            public void Apply() {
                if (this.material == null) {
                    return;
                }

                if (!this.material.HasProperty(ShaderProperties.WindAxis)) {
                    return;
                }

                this.material.SetVector(ShaderProperties.WindAxis, this.windAxis);
                this.material.SetVector(ShaderProperties.WindParameter, this.windParameter);
            }
        }

        [Serializable]
        public class ShaderRemap {
            public Material material;
            public ShaderNameTypes remapShader;

            public void Apply() {
                if (this.material == null) {
                    return;
                }

                // The enum value indexes ShaderNames; for example, Additive (8) looks up
                // "RPG/Particles/Additive". Shader.Find returns null when no shader of that name
                // is available.
                this.material.shader = Shader.Find(ShaderNames[(int)this.remapShader]);
            }
        }

        /// <summary>
        /// One complete look for the scene. Its render fields are copied one for one into
        /// RenderSettings by ApplyVariation.
        /// </summary>
        [Serializable]
        public class Variation {
            public GameObject Root;

            public bool m_fog = true;
            public Color m_fogColor = Color.gray;
            public float m_fogStart = 100f;
            public float m_fogEnd = 200f;
            public AmbientMode m_ambientMode = AmbientMode.Flat;
            public Color m_ambientSkyColor = Color.gray;
            /// <summary>
            /// The When attribute ties these two colours to m_ambientMode value 1. ApplyVariation
            /// still copies them whatever the mode.
            /// </summary>
            [When("m_ambientMode", typeof(AmbientMode), 1, false)]
            public Color m_ambientEquatorColor = Color.white;
            [When("m_ambientMode", typeof(AmbientMode), 1, false)]
            public Color m_ambientGroundColor = Color.gray;
            public float m_ambientIntensity = 1f;
            public Material m_skyBoxMaterial;
            public Color m_skyBoxTintColor = Color.white;
            public Cubemap m_customReflection;
            public DefaultReflectionMode m_defaultReflectionMode;
            /// <summary>
            /// This field has no initializer, so a variation made with the parameterless
            /// constructor gets an intensity of 0.
            /// </summary>
            public float m_reflectionIntensity;
            public int m_reflectionBounces = 1;
            public MyLightmapData[] m_lightmaps;
            public TextureRemap[] m_textureRemaps;
            public GrassRemap[] m_grassRemaps;
            public ShaderRemap[] m_shaderRemaps;

            public Variation() {
            }

            /// <summary>
            /// Sets only the root and the render settings. The lightmap and remap arrays stay null,
            /// which the apply methods treat as nothing to do.
            /// </summary>
            public Variation(GameObject root, bool fog, Color fogColor, float fogStart, float fogEnd, AmbientMode ambientMode,
                Color ambientEquatorColor, Color ambientGroundColor, Color ambientSkyColor, float ambientIntensity,
                Material skyBoxMaterial, Color skyBoxTintColor, Cubemap customReflection, DefaultReflectionMode defaultReflectionMode,
                float reflectionIntensity, int reflectionBounces) {
                Root = root;
                this.m_fog = fog;
                this.m_fogColor = fogColor;
                this.m_fogStart = fogStart;
                this.m_fogEnd = fogEnd;
                this.m_ambientMode = ambientMode;
                this.m_ambientEquatorColor = ambientEquatorColor;
                this.m_ambientGroundColor = ambientGroundColor;
                this.m_ambientSkyColor = ambientSkyColor;
                this.m_ambientIntensity = ambientIntensity;
                this.m_skyBoxMaterial = skyBoxMaterial;
                this.m_skyBoxTintColor = skyBoxTintColor;
                this.m_customReflection = customReflection;
                this.m_defaultReflectionMode = defaultReflectionMode;
                this.m_reflectionIntensity = reflectionIntensity;
                this.m_reflectionBounces = reflectionBounces;
            }

            /// <summary>
            /// Builds a new LightmapData array with the same length and order as m_lightmaps.
            /// Returning null when none are set makes ApplyVariation keep the lightmaps already
            /// loaded. An empty array, by contrast, yields an empty result that does replace them.
            /// </summary>
            public LightmapData[] GetLightmapDatas() {
                if (this.m_lightmaps == null) {
                    return null;
                }

                LightmapData[] data = new LightmapData[this.m_lightmaps.Length];
                for (int i = 0; i < this.m_lightmaps.Length; i++) {
                    data[i] = new LightmapData();
                    data[i].lightmapNear = this.m_lightmaps[i].lightmapNear;
                    data[i].lightmapFar = this.m_lightmaps[i].lightmapFar;
                }

                return data;
            }
        }

        /// <summary>
        /// Starts as an empty array, so Length can be read without a null check.
        /// </summary>
        public Variation[] m_variations = new Variation[0];
        /// <summary>
        /// Index into m_variations of the current variation, where -1 means none. ApplyVariation
        /// overwrites it.
        /// </summary>
        public int m_selectedVariation;

        /// <summary>
        /// Returns null for -1 or for an index past the end. For example, with 3 variations, 3
        /// gives null while 2 gives the last one.
        /// </summary>
        public Variation SelectedVariation {
            get {
                if(m_selectedVariation == -1 || m_variations.Length <= m_selectedVariation)
                    return null;

                return m_variations[m_selectedVariation];
            }
        }

        /// <summary>
        /// An index at or past the end returns before anything changes, leaving the selection and
        /// the scene as they were. Otherwise the index is stored first and every other root is
        /// deactivated. If the index is -1, SelectedVariation is then null, so all roots end up off
        /// and no render settings change.
        /// </summary>
        public void ApplyVariation(int index) {
            if (m_variations.Length <= index) {
                return;
            }

            m_selectedVariation = index;
            // Reached with an empty list only for a negative index, since any index of 0 or more
            // already returned above. The selection is stored even so.
            if(m_variations.Length == 0)
                return;

            for (int i = 0; i < this.m_variations.Length; ++i) {
                if (m_selectedVariation == i)
                    continue;

                // Other roots are switched off before the chosen one is switched on, so an object
                // shared by two variations ends up active.
                if (m_variations[i].Root != null)
                    m_variations[i].Root.SetActive(false);
            }

            Variation variation = SelectedVariation;
            if (variation == null)
                return;

            if (variation.Root != null)
                variation.Root.SetActive(true);

            RenderSettings.fog = variation.m_fog;
            RenderSettings.fogColor = variation.m_fogColor;
            RenderSettings.fogStartDistance = variation.m_fogStart;
            RenderSettings.fogEndDistance = variation.m_fogEnd;
            RenderSettings.ambientMode = variation.m_ambientMode;
            RenderSettings.ambientEquatorColor = variation.m_ambientEquatorColor;
            RenderSettings.ambientGroundColor = variation.m_ambientGroundColor;
            RenderSettings.ambientSkyColor = variation.m_ambientSkyColor;
            RenderSettings.ambientIntensity = variation.m_ambientIntensity;
            RenderSettings.skybox = variation.m_skyBoxMaterial;
            // A variation without a skybox material clears RenderSettings.skybox above and skips
            // the tint.
            if (RenderSettings.skybox != null) {
                RenderSettings.skybox.SetColor(ShaderProperties.TintProperty, variation.m_skyBoxTintColor);
            }
            RenderSettings.customReflection = variation.m_customReflection;
            RenderSettings.defaultReflectionMode = variation.m_defaultReflectionMode;
            RenderSettings.reflectionIntensity = variation.m_reflectionIntensity;
            RenderSettings.reflectionBounces = variation.m_reflectionBounces;

            LightmapData[] data = variation.GetLightmapDatas();
            if (data != null) {
                LightmapSettings.lightmaps = data;
            }

            // Shaders are swapped before textures and colours because TextureRemap.Apply checks
            // HasProperty on the material's current shader. In the other order it would test the
            // old shader's properties.
            ApplyShaderRemap(variation);
            ApplyTextureRemap(variation);
            ApplyGrassRemap(variation);
        }

        void Awake() {
            if(Util.IsEditMode)
                return;

            // 다음 레벨로의 이동인 경우 그 비주얼 정보를 넣어준다.
            if(Engine.Engine.Instance.NextLevelVariation == -1)
                ApplyVariation(m_selectedVariation);
            else
                ApplyVariation(Engine.Engine.Instance.NextLevelVariation);

            // Runs after the visual variation is applied, so any settings it changes take effect
            // over those set above.
            SceneTimeVariationScript timeVariation = FindObjectOfType<SceneTimeVariationScript>();
            if (timeVariation != null)
                timeVariation.ApplyVariation(Util.GetGameTimeSince());
        }

        /// <summary>
        /// Deactivates every assigned variation root, without touching the selection or the render
        /// settings.
        /// </summary>
        private void DisableAllVariations() {
            if (m_variations.Length == 0) {
                return;
            }
            for (int i = 0; i < this.m_variations.Length; ++i) {
                if (m_variations[i].Root == null)
                    continue;
                m_variations[i].Root.SetActive(false);
            }
        }

        /// <summary>
        /// Applies each TextureRemap in array order; a null or empty array does nothing. When two
        /// remaps target one material, the later one's values win.
        /// </summary>
        public void ApplyTextureRemap(Variation variation) {
            if (variation.m_textureRemaps == null || variation.m_textureRemaps.Length == 0) {
                return;
            }

            for (int i = 0; i < variation.m_textureRemaps.Length; ++i) {
                TextureRemap remap = variation.m_textureRemaps[i];
                remap.Apply();
            }
        }

        /// <summary>
        /// Same pattern as the texture remaps, applied to wind settings.
        /// </summary>
        public void ApplyGrassRemap(Variation variation) {
            if (variation.m_grassRemaps == null || variation.m_grassRemaps.Length == 0) {
                return;
            }
            
            for (int i = 0; i < variation.m_grassRemaps.Length; ++i) {
                GrassRemap remap = variation.m_grassRemaps[i];
                remap.Apply();
            }
        }

        /// <summary>
        /// Runs before the texture remaps in ApplyVariation, so that later HasProperty checks see
        /// the new shaders.
        /// </summary>
        public void ApplyShaderRemap(Variation variation) {
            if (variation.m_shaderRemaps == null || variation.m_shaderRemaps.Length == 0) {
                return;
            }
            
            for (int i = 0; i < variation.m_shaderRemaps.Length; ++i) {
                ShaderRemap remap = variation.m_shaderRemaps[i];
                remap.Apply();
            }
        }
    }
}
