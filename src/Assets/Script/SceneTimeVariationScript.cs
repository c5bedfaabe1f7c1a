/*
 * Blends scene lighting between time-of-day keyframes set up in the inspector. Each Variation
 * marks a whole hour with a fog colour, per-material texture remap values and light settings.
 * ApplyVariation sorts the keyframes by time and finds the pair around the given minute of the
 * day, wrapping past midnight. It turns the position between them into a 0 to 1 factor shaped by
 * the earlier keyframe's curve, and that factor drives the fog colour, the remap materials and the
 * key, fill and background lights. Update reads the game clock every frame and reapplies only when
 * the minute of the day changes, using m_minutes as the last applied value.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    public class SceneTimeVariationScript : MonoBehaviour
    {
        [Serializable]
        public class VariationObject
        {
            /// <summary>
            /// Parallel to each Variation's m_textureRemaps: entry i in both arrays refers to the
            /// same material.
            /// </summary>
            public Material[] m_textureRemapMaterial;
            public Light m_keyLight;
            public Light m_fillLight;
            public Light[] m_bgLights;
        }

        [Serializable]
        public class TextureRemap
        {
            public Color       m_remapColor              = Color.white;
            public float       m_remapLightmapIntensity  = 1.0f;
        }

        [Serializable]
        public class Lights
        {
            public Color       m_keyLightColor;
            public float       m_keyLightIntensity;
            public Color       m_fillLightColor;
            public float       m_fillLightIntensity;
            public float       m_bgLightsIntensity;
        }

        [Serializable]
        public class Variation
        {
            public int            m_hour;
            /// <summary>
            /// Maps the linear 0 to 1 position between this keyframe and the next one to the blend
            /// factor; by default it is a straight line.
            /// </summary>
            public AnimationCurve m_curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            public Color          m_fogColor = Color.gray;
            public TextureRemap[] m_textureRemaps;
            public Lights         m_lights;

            /// <summary>
            /// Keyframes sit on whole hours, so hour 18 is at minute 1080.
            /// </summary>
            public int Minutes
                { get { return m_hour * 60; } }
        }

        public VariationObject m_variationObject;
        public Variation[] m_variations;

        /// <summary>
        /// Last minute of the day that was applied; Update compares against it to skip minutes that
        /// have not changed.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        public int m_minutes;

        public void ApplyVariation(int minutes)
        {
            // Stored before the count check, so with fewer than two variations Update still treats
            // the minute as applied and does not retry every frame.
            m_minutes = minutes;

            // Need at least two variations to run. No variations - exit. Just one - exit.
            if (m_variations.Length < 2)
                return;

            // Sorting a copy keeps the inspector order of m_variations unchanged.
            List<Variation> vars = new List<Variation>(m_variations);
            vars.Sort( ( l, r ) => l.Minutes.CompareTo( r.Minutes ) );                  // Sort from early to late.

            float factor        = 0f;
            Variation beginVariation   = null;
            Variation endVariation     = null;

            // Before the first keyframe, the blend runs from the last keyframe across midnight.
            // With keyframes at 360 and 1080 and minute 120, the factor is (1440 - 1080 + 120) /
            // (1440 - 1080 + 360) = 480 / 720, about 0.67.
            if ( m_minutes <= vars[0].Minutes )
            {
                beginVariation   = vars[ vars.Count - 1 ];
                endVariation     = vars[ 0 ];

                factor      = (float)( (24*60) - beginVariation.Minutes + m_minutes ) / (float)( (24*60) - beginVariation.Minutes + endVariation.Minutes );
            }
            else if ( m_minutes >= vars[ vars.Count - 1 ].Minutes )
            {
                // After the last keyframe the same wrapped span is used; minute 1200 with
                // keyframes at 360 and 1080 gives (1200 - 1080) / 720, about 0.17.
                beginVariation   = vars[ vars.Count - 1 ];
                endVariation     = vars[0];

                factor      = (float)( m_minutes - beginVariation.Minutes ) / (float)( (24*60) - beginVariation.Minutes + endVariation.Minutes );
            }
            else
            {
                // The forward loop leaves begin as the last keyframe at or before the minute, and
                // the backward loop leaves end as the first keyframe after it. For minute 720 with
                // keyframes at 360 and 1080 this gives 360 / 720 = 0.5. Because end is strictly
                // later than begin, equal keyframe times cannot make the divisor zero.
                for ( int i = 0;  i < vars.Count;  ++i )
                {
                    if ( m_minutes >= vars[i].Minutes )
                        beginVariation = vars[i];
                }

                for ( int i = vars.Count-1;  i >= 0;  --i )
                {
                    if ( m_minutes < vars[i].Minutes )
                        endVariation = vars[i];
                }

                if ( beginVariation == null || endVariation == null )
                    return;

                factor   = (float)( m_minutes - beginVariation.Minutes ) / (float)( endVariation.Minutes - beginVariation.Minutes );
            }

            if ( beginVariation == null || endVariation == null )
                return;

            // Clamped before the curve so that the curve is sampled only between 0 and 1; the
            // begin keyframe's curve shapes the whole segment.
            factor  = beginVariation.m_curve.Evaluate( Mathf.Clamp01( factor ) );
            RenderSettings.fogColor   = Color.Lerp(  beginVariation.m_fogColor, endVariation.m_fogColor, factor );

            ApplyTextureRemaps( beginVariation, endVariation, factor );
            ApplyLight( beginVariation, endVariation, factor );
        }

        void ApplyTextureRemaps( Variation beginVariation, Variation endVariation, float factor )
        {
            // Materials are changed only when both keyframes have exactly one remap entry per
            // material; on a mismatch an error is logged and nothing is changed.
            if (m_variationObject.m_textureRemapMaterial == null)
                return;

            if ( m_variationObject.m_textureRemapMaterial.Length != beginVariation.m_textureRemaps.Length || m_variationObject.m_textureRemapMaterial.Length != endVariation.m_textureRemaps.Length )
            {
                Debug.LogErrorFormat( "Error ApplyTextureRemaps beginVariation.m_textureRemaps.Length != endVariation.m_textureRemaps.Length" );
                return;
            }

            for ( int i = 0;  i < m_variationObject.m_textureRemapMaterial.Length;  ++i )
            {
                Material    material    = m_variationObject.m_textureRemapMaterial[i];

                Color       c       = Color.Lerp( beginVariation.m_textureRemaps[i].m_remapColor, endVariation.m_textureRemaps[i].m_remapColor, factor );
                float       lmI     = Mathf.Lerp( beginVariation.m_textureRemaps[i].m_remapLightmapIntensity, endVariation.m_textureRemaps[i].m_remapLightmapIntensity, factor );

                int[] colorNameHashes =
                {
                    ShaderProperties.MainColorProperty,
                    ShaderProperties.MainColor1Property,
                    ShaderProperties.MainColor2Property,
                    ShaderProperties.MainColor3Property,
                    ShaderProperties.TintColorProperty
                };

                // Every colour slot the shader exposes gets the same blended colour; slots the
                // shader lacks are skipped.
                for ( int j = 0;  j < colorNameHashes.Length;  ++j )
                {
                    if ( material.HasProperty( colorNameHashes[j] ) )
                        material.SetColor( colorNameHashes[j], c );
                }

                if ( material.HasProperty( ShaderProperties.LightmapIntensityProperty ) )
                    material.SetFloat( ShaderProperties.LightmapIntensityProperty, lmI );
            }
        }

        void ApplyLight( Variation beginVariation, Variation endVariation, float factor )
        {
            if ( m_variationObject.m_keyLight != null )
            {
                m_variationObject.m_keyLight.color      = Color.Lerp( beginVariation.m_lights.m_keyLightColor, endVariation.m_lights.m_keyLightColor, factor );
                m_variationObject.m_keyLight.intensity  = Mathf.Lerp( beginVariation.m_lights.m_keyLightIntensity, endVariation.m_lights.m_keyLightIntensity, factor );
            }

            if ( m_variationObject.m_fillLight != null )
            {
                m_variationObject.m_fillLight.color      = Color.Lerp( beginVariation.m_lights.m_fillLightColor, endVariation.m_lights.m_fillLightColor, factor );
                m_variationObject.m_fillLight.intensity  = Mathf.Lerp( beginVariation.m_lights.m_fillLightIntensity, endVariation.m_lights.m_fillLightIntensity, factor );
            }

            // All background lights share one blended intensity, and their colours are left as
            // they are.
            if ( m_variationObject.m_bgLights != null )
            {
                for ( int i = 0;  i < m_variationObject.m_bgLights.Length;  i++ )
                    m_variationObject.m_bgLights[i].intensity = Mathf.Lerp( beginVariation.m_lights.m_bgLightsIntensity, endVariation.m_lights.m_bgLightsIntensity, factor );
            }
        }

        /// <summary>
        /// Seconds are dropped, so any time within the same minute gives the same result.
        /// </summary>
        public void ApplyVariation( DateTime dateTime )
        {
            ApplyVariation( dateTime.Hour * 60 + dateTime.Minute );
        }

        // Update is called once per frame
        void Update()
        {
            DateTime    utcTime   = Util.GetGameTimeSince();
            int         minutes   = utcTime.Hour * 60 + utcTime.Minute;

            // The check on the minute limits material and light updates to at most one per minute
            // of game time.
            if ( minutes != m_minutes )
                ApplyVariation( utcTime );
        }
    }
}
