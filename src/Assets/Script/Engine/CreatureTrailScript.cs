/*
 * Shows an afterimage of a creature. Link points it at a creature and moves the state from Idle to
 * Start. LateUpdate counts time and calls Bake once the delay passes; Bake freezes each skinned
 * mesh of the creature into a static copy parented to this object and switches the state to Bake.
 * UpdateBakedMesh then fades the copies through one shared material instance and animates the
 * object's scale. When the lifetime runs out, EndLife unlinks, which destroys the copies, and may
 * return the object to its pool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Script.Engine
{
    public class CreatureTrailScript : AbstractEffectLinkScript
    {
        // Inspector용 변수들
        public Material m_material;
        /// <summary>
        /// Time after Link before the snapshot is taken. It is counted in time scaled by the
        /// creature's animation speed, so a slowed animation delays the bake.
        /// </summary>
        public float m_delay;
        /// <summary>
        /// Total time from Link until EndLife. Zero or less means the trail never expires by time
        /// and has no fade-out.
        /// </summary>
        public float m_lifeTime = 1.0f;
        /// <summary>
        /// The fade-in runs from m_delay to m_delay plus this time. Zero or less shows full alpha
        /// at once.
        /// </summary>
        public float m_fadeInTime;
        /// <summary>
        /// Length of the fade-out that ends at m_lifeTime. Start may overwrite it from
        /// m_fadeoutStartTime.
        /// </summary>
        public float m_fadeOutTime;
        /// <summary>
        /// Scale at the start of the fade-in. With the default of 0 the copies grow from nothing,
        /// and any value other than 1 turns on scale animation.
        /// </summary>
        public float m_fadeInScale;
        [HideInInspector]
        public float m_fadeoutStartTime = -1.0f;
        public float m_fadeoutScale = 1.0f;
        public bool m_selfDestroy = true;
        private float m_elapsedTime;
        /// <summary>
        /// Shared by every baked renderer, so one SetFloat fades all of them. It is reused across
        /// links and freed only in OnDestroy.
        /// </summary>
        private Material m_materialInstance;

        /// <summary>
        /// Kept parallel to m_bakedMeshes: Bake adds to both in the same step, and
        /// ClearBakedGameObjects indexes them together.
        /// </summary>
        private readonly List<GameObject> m_bakedGameObjects = new List<GameObject>();
        private readonly List<Mesh> m_bakedMeshes = new List<Mesh>();

        /// <summary>
        /// Idle means not linked and nothing baked, Start means linked and waiting for the delay,
        /// and Bake means the copies exist and are fading.
        /// </summary>
        private enum State
        {
            Idle,
            Start,
            Bake,
        }
        private State m_state;
        private CreatureScript m_targetCreature;
        /// <summary>
        /// True for player creatures, which makes Bake also pick up renderers on inactive children.
        /// </summary>
        private bool m_bakeHideMesh;

        void OnDisable()
        {
            ClearBakedGameObjects();
        }

        void OnDestroy()
        {
            ClearBakedGameObjects();

            if (m_materialInstance != null) {
                Object.Destroy(m_materialInstance);
                m_materialInstance = null;
            }
        }

        /// <summary>
        /// Copies only exist after Bake, and Unlink clears them before returning to Idle, so Idle
        /// has nothing to free.
        /// </summary>
        void ClearBakedGameObjects()
        {
            if (m_state == State.Idle)
            {
                return;
            }

            for (int i = 0; i < m_bakedGameObjects.Count; ++i)
            {
                Object.Destroy(m_bakedMeshes[i]);
                Object.Destroy(m_bakedGameObjects[i]);
            }
            m_bakedGameObjects.Clear();
            m_bakedMeshes.Clear();
        }

        void EndLife()
        {
            Unlink();
            if (m_selfDestroy)
            {
                GameObjectPool.Destroy(this.gameObject, true);
            }            
        }

        void Start()
        {
            // Example: m_lifeTime 1 and m_fadeoutStartTime 0.6 give m_fadeOutTime 0.4, so fading
            // starts 0.6 after Link. The reset below makes this conversion run only once.
            if (m_fadeoutStartTime != -1.0f  && m_lifeTime > 0.0f) // 지속시간의 값을 변경
            {
                m_fadeOutTime = m_lifeTime - m_fadeoutStartTime;
            }
            m_fadeoutStartTime = 0.0f;    
        }

        private void CreateMaterialInstance()
        {
            if(m_materialInstance != null)
            {
                return;
            }

            if(m_material == null)
            {
                Debug.LogWarningFormat("{0} m_material == null. No Trail", gameObject.name);
                return;
            }

            m_materialInstance = Instantiate<Material>(m_material);
        }

        void LateUpdate()
        {
            if(m_state == State.Idle)
            {
                return;
            }

            float deltaTime = Engine.Instance.DeltaTime;
            // While waiting for the bake, time follows the creature's animation speed; after
            // baking it runs at engine time. Example: an AnimationSpeed of 0.5 makes a 0.2 delay
            // take 0.4 of engine time.
            if (m_state == State.Start)
            {
                deltaTime *= m_targetCreature.AnimationSpeed;
            }
            m_elapsedTime += deltaTime;
            // The lifetime check comes first, so an expired trail ends even if it never baked.
            if (m_lifeTime > 0.0f && m_elapsedTime > m_lifeTime)
            {
                EndLife();
                return;
            }

            if (m_elapsedTime >= m_delay)
            {
                if (m_state == State.Start)
                {                    
                    // False here means the target was missing or hidden and EndLife already ran,
                    // so there is nothing left to update.
                    if (Bake() == false)
                    {
                        return;
                    }
                }
            }

            UpdateBakedMesh();
        }

        private void UpdateBakedMesh()
        {
            if (m_state != State.Bake)
            {
                return;
            }

            // Example: m_delay 0.2, m_fadeInTime 0.4, m_lifeTime 1 and m_fadeOutTime 0.4 at
            // elapsed 0.4 give a fade-in of 0.75 and a fade-out of 1, so the final alpha is 0.75.
            float alpha = GetFadeInAlpha();
            float fadeoutAlpha = GetFadeOutAlpha();
            float finalAlpha = alpha * fadeoutAlpha;
            if (finalAlpha < 1.0f)
            {
                if(m_materialInstance != null)
                {
                    m_materialInstance.SetFloat(ShaderProperties.ControlAlphaProperty, finalAlpha);
                }
                
                if (m_fadeoutScale != 1.0f || m_fadeInScale != 1.0f)
                {
                    // The fade-in moves the scale from m_fadeInScale toward 1, then the fade-out
                    // moves it toward m_fadeoutScale. Example: m_fadeInScale 0.5 and alpha 0.75
                    // give 0.875, which stays 0.875 while fadeoutAlpha is 1.
                    float scaleValue = Mathf.Lerp(m_fadeoutScale, Mathf.Lerp(m_fadeInScale, 1.0f, alpha), fadeoutAlpha);
                    transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
                }
            }
            else
            {
                if (m_materialInstance != null)
                {
                    m_materialInstance.SetFloat(ShaderProperties.ControlAlphaProperty, 1.0f);
                }
                
                if (m_fadeoutScale != 1.0f || m_fadeInScale != 1.0f)
                {
                    // Once both fades are complete, the scale becomes 1 on every axis, replacing
                    // the creature scale that Bake copied.
                    transform.localScale = Vector3.one;
                }
            }
        }

        float GetFadeInAlpha()
        {
            if (m_fadeInTime <= 0.0f)
            {
                return 1.0f;
            }

            // Counted from the end of the delay. Before that the ratio is negative and clamps to
            // 0.
            float elapsedTimeFromStart = m_elapsedTime - m_delay;
            float linearAlpha = Mathf.Clamp01(elapsedTimeFromStart / m_fadeInTime);
            return GetInCurveAlpha(linearAlpha);
        }

        static float GetInCurveAlpha(float linearAlpha)
        {
            if (linearAlpha >= 1.0f || linearAlpha <= 0.0f)
            {
                return linearAlpha;
            }
            // Ease-out: the curve rises fast and then slows, so 0.5 maps to 0.75.
            float alpha = 1.0f - linearAlpha;
            return 1.0f - alpha * alpha;
        }

        float GetFadeOutAlpha()
        {
            if (m_lifeTime <= 0.0f)
            {
                return 1.0f;
            }
            
            if (m_fadeOutTime <= 0.0f)
            {
                return 1.0f;
            }

            // Example: m_lifeTime 1 and m_fadeOutTime 0.4 at elapsed 0.8 leave 0.2, which is a
            // linear value of 0.5 and a curved value of 0.25.
            float elapsedTimeFromEnd = m_lifeTime - m_elapsedTime;
            float linearAlpha = Mathf.Clamp01(elapsedTimeFromEnd / m_fadeOutTime);
            return GetOutCurveAlpha(linearAlpha);
        }

        static float GetOutCurveAlpha(float linearAlpha)
        {
            if (linearAlpha >= 1.0f || linearAlpha <= 0.0f)
            {
                return linearAlpha;
            }
            // Squaring makes the fade drop quickly at first, so 0.5 maps to 0.25.
            return linearAlpha * linearAlpha;
        }

        public override void Link(Transform thisTransformOwner, Transform otherTransformOwner)
        {            
            // The state stays Idle until the owner check passes, so linking to an object without a
            // creature leaves the trail inactive.
            m_state = State.Idle; // state reset!!!
            m_elapsedTime = 0.0f;

            var transformOwner = thisTransformOwner.gameObject.GetComponent<CreatureScript>();
            if (Util.IsNull(transformOwner))
            {
                return;
            }            

            m_bakeHideMesh = transformOwner.CreatureType == CreatureType.Player;
            m_targetCreature = transformOwner;
            m_state = State.Start;        
        }

        public override void Unlink()
        {
            ClearBakedGameObjects();

            m_elapsedTime = 0.0f;
            m_state = State.Idle;
            m_targetCreature = null;
        }

        private bool Bake()
        {
            if (m_state != State.Start)
            {
                return false;
            }

            // A missing or hidden target ends the trail instead of baking it.
            if (m_targetCreature == null || m_targetCreature.IsHide(CreatureHide.Effect))
            {
                EndLife();
                return false;
            }

            // The state switches before baking, so LateUpdate, which calls Bake only in Start,
            // never bakes twice.
            m_state = State.Bake;

            // 캐릭터는 전부 위치가 발바닥을 기준으로 되어있으므로, 콜라이더의 캡슐 가운데 지점에 트레일 이펙트가 발생하기 위하여 센터를 더한다
            Vector3 center = Vector3.zero;
            CapsuleCollider capsule = m_targetCreature.GetComponent<CapsuleCollider>();
            if (capsule != null)
            {
                center = capsule.center;
            }
            transform.position = m_targetCreature.transform.position + center;
            transform.rotation = m_targetCreature.transform.rotation;
            transform.localScale = m_targetCreature.transform.localScale;
                        
            CreateMaterialInstance();
            
            SkinnedMeshRenderer[] bakedMeshes = m_targetCreature.GetComponentsInChildren<SkinnedMeshRenderer>(m_bakeHideMesh);
            foreach (SkinnedMeshRenderer bakedMesh in bakedMeshes)
            {
                Mesh mesh = new Mesh();
                mesh.MarkDynamic();
                // BakeMesh captures the current pose, so each copy freezes the animation at this
                // frame.
                bakedMesh.BakeMesh(mesh);

                GameObject go = new GameObject(bakedMesh.name);
                go.transform.position = bakedMesh.transform.position;
                go.transform.rotation = bakedMesh.transform.rotation;
                // The parent is set after the world pose, and Unity keeps the world pose when
                // reparenting, so the copy stays where the renderer was.
                go.transform.parent = transform;
                MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();

                MeshFilter meshFilter = go.AddComponent<MeshFilter>();
                meshFilter.sharedMesh = mesh;

                meshRenderer.material = m_materialInstance;

                m_bakedGameObjects.Add(go);
                m_bakedMeshes.Add(mesh);
            }

            return true;
        }
    }
}
