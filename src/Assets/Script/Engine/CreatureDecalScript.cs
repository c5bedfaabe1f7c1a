/*
 * Places a shadow-like decal under a creature, sized from the creature's volume and the stage's
 * shadow length and turned to the stage's shadow rotation. The decal fades and grows as the
 * creature rises. Initialize binds the creature; on the first LateUpdate after binding, size and
 * rotation are computed once. From then on LateUpdate follows the creature's position and height,
 * and alpha is applied just before rendering. InactivateDelay fades the decal out and deactivates
 * it, and OnDisable clears the binding so the object can be reused with a fresh Initialize.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CreatureDecalScript : MonoBehaviour
    {
        private CreatureScript m_creatureHandle = null;
        private MeshRenderer m_renderer;
        public float m_thickness = 3f;
        public float m_lengthBase = 1f;
        private DecalMeshScript m_decalMeshScript;

        private float m_length;
        private float m_fadeAlpha = 1f;
        private Vector3 m_size;
        private float m_scaleInTheair;
        private float m_alphaInTheAir;

        private bool m_hide = false;

        /// <summary>
        /// Makes size and rotation compute once per binding; OnDisable resets it.
        /// </summary>
        private bool m_updateCalled = false;

        public void Initialize(CreatureScript creatureHandle)
        {
            // A null creature returns before the fade is reset, and LateUpdate then does nothing.
            m_creatureHandle = creatureHandle;
            if (Util.IsNull(m_creatureHandle))
            {
                return;
            }
            m_fadeAlpha = 1f;

            UpdateAlphaScaleInTheAir(m_creatureHandle);
        }

        public void Hide(bool hide)
        {
            m_hide = hide;
        }

        private void OnDisable()
        {
            m_hide = false;
            m_updateCalled = false;

            m_creatureHandle = null;
        }

        private void Start()
        {
            m_renderer = GetComponent<MeshRenderer>();
            m_decalMeshScript = GetComponent<DecalMeshScript>();
        }

        /// <summary>
        /// Height is root y minus position y minus the decal offset, less twice the volume (at
        /// least 0.6), floored at 0 and divided by 3. For example, a raw height of 3.2 with volume
        /// 0.5 gives 2.0, a rate of about 0.667, alpha about 0.333 and scale about 2.333. Volume is
        /// read from the bound creature rather than from the argument.
        /// </summary>
        private void UpdateAlphaScaleInTheAir(CreatureScript creature)
        {
            const float MAX_HEIGHT = 3f;
            float height = creature.RootPosition.y - creature.Position.y - creature.CreatureDecalYOffset;
            height = height - Mathf.Max(m_creatureHandle.Volume, 0.6f) * 2f;
            height = Mathf.Max(height, 0f);
            float heightRate = Mathf.Clamp01(height / MAX_HEIGHT);
            m_alphaInTheAir = 1f - heightRate;
            m_scaleInTheair = Mathf.Lerp(1f, 3f, heightRate);
        }

        private void UpdateRotation()
        {
            transform.rotation = Quaternion.Euler(0f, Engine.Instance.StageEnvironment.ShadowRotation, 0f);
        }

        private void UpdateSize()
        {
            // With thickness 3 and volume 0.4 (raised to 0.5), the multiplier is 1.5; with shadow
            // length 4 and length base 1, the length is 4 × 1.5 × 1 × 0.5 = 3, giving size (1.5,
            // 1, 3).
            float multiplier = m_thickness * Mathf.Max(m_creatureHandle.Volume, 0.5f);
            m_length = Engine.Instance.StageEnvironment.ShadowLength * multiplier * m_lengthBase * 0.5f;
            m_size = new Vector3(multiplier, 1f, m_length);
        }

        private void ApplyScale()
        {
            transform.localScale = m_size * m_scaleInTheair;
        }

        private void SetAlpha(float alpha)
        {
            // Reading material gives this renderer its own material instance, so the alpha change
            // affects only this decal.
            if (m_renderer != null && m_renderer.enabled)
            {
                m_renderer.material.SetFloat(ShaderProperties.ControlAlphaProperty, alpha);
            }

            if(m_decalMeshScript != null && m_decalMeshScript.enabled)
            {
                m_decalMeshScript.SetAlpha(alpha);
            }
        }

        private void ApplyAlpha()
        {
            // Hide forces alpha to 0 but keeps the fade and air values, so unhiding restores the
            // previous look.
            float alpha = m_hide ? 0f : m_fadeAlpha * m_alphaInTheAir;
            SetAlpha(alpha);
        }

        private void LateUpdate()
        {
            if (Util.IsNull(m_creatureHandle))
            {
                return;
            }

            if (!m_updateCalled)
            {
                UpdateSize();
                UpdateRotation();
                m_updateCalled = true;
            }

            // Shifted forward along the decal's rotation by 30% of its length, so a length of 3
            // moves it 0.9 units; the rotation itself is not refreshed after the first frame.
            transform.position = m_creatureHandle.Position + transform.rotation * Vector3.forward * m_length * 0.3f;
            UpdateAlphaScaleInTheAir(m_creatureHandle);
            ApplyScale();
        }

        /// <summary>
        /// Alpha is applied here, just before rendering, so hide and fade changes show in the same
        /// frame.
        /// </summary>
        private void OnWillRenderObject()
        {
            if (Util.IsNull(m_creatureHandle))
            {
                return;
            }

            ApplyAlpha();
        }

        /// <summary>
        /// Alpha falls linearly with Time.deltaTime. A fadeout time of 0 or less skips the loop.
        /// The final alpha 0 is written before deactivation, and deactivating triggers OnDisable,
        /// which clears the creature binding.
        /// </summary>
        private System.Collections.IEnumerator DestroyDelayCoroutine(float delayTime, float fadeoutTime)
        {
            yield return new WaitForSeconds(delayTime);

            float remainTime = fadeoutTime;
            while (remainTime > 0f)
            {
                remainTime -= Time.deltaTime;
                m_fadeAlpha = remainTime / fadeoutTime;
                ApplyAlpha();
                yield return null;
            }

            m_fadeAlpha = 0f;
            ApplyAlpha();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Coroutines cannot start on an inactive object, so calls on an inactive decal do nothing.
        /// </summary>
        public void InactivateDelay(float delayTime, float fadeoutTime)
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(DestroyDelayCoroutine(delayTime, fadeoutTime));
            }
        }
    }
}
