/*
 * Sets up a stage's visual environment when the object wakes. In play mode it hands its
 * StageEnvironment to the engine; in both modes it pushes rim-light values to global shader
 * properties, loads decal meshes and spawns weather and skybox objects from prefabs. Each
 * LateUpdate then keeps the weather and skybox centred on the engine camera, turns the weather
 * with the camera's yaw, and applies the engine's hide-weather setting when it changes. Because
 * the script also runs in edit mode, disabling it picks whichever destroy call Unity allows in the
 * current mode.
 */
using UnityEngine;
using System;
using Assets.Script.Common;
using Assets.Script.Common.DecalMesh;
using Assets.Script.Engine;

namespace Assets.Script
{
    [ExecuteInEditMode]
    public class StageEnvironmentScript : MonoBehaviour
    {
        public StageEnvironment m_stageEnvironment = new StageEnvironment();
        public GameObject m_characterLight;
        public TextAsset m_decalMeshFile;
        public bool m_rotateWeather = true;

        public GameObject weatherConditionPref;
        private GameObject m_weather;

        public GameObject skyBoxPrefab;
        private GameObject m_skyBox;

        void Awake()
        {
            // Tags the object so it can be found by tag. Unity requires this tag to exist in the
            // project's tag list.
            this.tag = "StageEnv";

            // Outside play mode the engine is not given the environment, but the shader, decal and
            // prefab setup below still runs in both modes.
            if (Util.IsEditMode == false && Engine.Engine.Instance != null)
            {
                Engine.Engine.Instance.StageEnvironment = m_stageEnvironment;
            }

            SetCreatureRimLightVariableToShader();
            InitDecalMesh();
            InitWeatherCondition();
            InitSkybox();
        }

        void OnDisable()
        {
            if (m_weather != null)
            {
                if (Util.IsEditMode == true)
                {
                    // Destroy cannot be used outside play mode, so edit mode needs
                    // DestroyImmediate.
                    DestroyImmediate(m_weather);
                }
                else
                {
                    Destroy(m_weather);
                }
                m_weather = null;
            }
        }

        /// <summary>
        /// Last HideWeatherEffect value applied, so SetActive is only called when the engine
        /// setting actually changes.
        /// </summary>
        private bool m_hideWeather = false;

        void LateUpdate()
        {
            if (Util.IsNull(Engine.Engine.Instance.Camera) == true)
            {
                return;
            }

            if (m_weather != null)
            {
                if (m_hideWeather != Assets.Script.Engine.Engine.Instance.HideWeatherEffect)
                {
                    m_hideWeather = Assets.Script.Engine.Engine.Instance.HideWeatherEffect;
                    m_weather.SetActive(!m_hideWeather);
                }

                // Following the camera keeps the weather around the viewer wherever it moves. Only
                // yaw is copied, so the effect stays upright.
                m_weather.transform.position = Engine.Engine.Instance.Camera.Position;
                if (m_rotateWeather == true)
                {
                    m_weather.transform.eulerAngles = new Vector3(0, Engine.Engine.Instance.Camera.Rotation.eulerAngles.y, 0);
                }
            }

            if (m_skyBox != null)
            {
                m_skyBox.transform.position = Engine.Engine.Instance.Camera.Position;
            }
        }

        public void EnableWeather(bool enable)
        {
            if (m_weather != null)
            {
                m_weather.SetActive(enable);
            }
        }

        private void InitDecalMesh()
        {
            // Clears decals left from a previous stage first, so a stage with no decal file ends
            // up with none.
            DecalMeshManager.Clear();
            if (m_decalMeshFile != null)
            {
                DecalMeshManager.Load(m_decalMeshFile);
            }
        }

        private void InitWeatherCondition()
        {
            if (weatherConditionPref != null)
            {
                m_weather = Instantiate(weatherConditionPref) as GameObject;
            }
        }

        private void InitSkybox()
        {
            if (skyBoxPrefab != null)
            {
                m_skyBox = Instantiate(skyBoxPrefab) as GameObject;
            }
        }

        const string CreaturRimLightColorContext = "CreatureRimLightColor";
        const string CreatureRimLightParameterContext = "CreatureRimLightParameter";
        const string CreatureRimLightDirectionContext = "CreatureRimLightDirection";
        void SetCreatureRimLightVariableToShader()
        {
            Shader.SetGlobalColor(CreaturRimLightColorContext, m_stageEnvironment.CreatureRimLightColor);

            // Packs 1/range, 1 - 1/range and the intensity into one vector. For example, a range
            // of 4 gives (0.25, 0.75, intensity, 0).
            float range = 1.0f / m_stageEnvironment.CreatureRimLightRange;
            float posX = 1 - range;
            float posY = m_stageEnvironment.CreatureRimLightIntensity;
            Vector4 parameter = new Vector4(range, posX, posY, 0.0f);

            Shader.SetGlobalVector(CreatureRimLightParameterContext, parameter);


            // Normalized so the shader receives a unit direction whatever length is set on the
            // environment.
            Vector3 direction = Vector3.Normalize(m_stageEnvironment.CreatureRimLightDirection);
            Shader.SetGlobalVector(CreatureRimLightDirectionContext, direction);
        }
    }
}
