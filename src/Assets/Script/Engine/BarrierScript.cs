/*
 * Places a barrier effect at a barrier object: the effect is spawned on enable or, when hidden,
 * once the player comes within m_effectShowDistance, and on disable it is told to fade out through
 * BarrierEffectScript.Disappear. Destroying the barrier destroys any effect it still holds, and a
 * flag set on application quit keeps shutdown from touching the effect.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class BarrierScript : MonoBehaviour
    {
        #region Public Fields

        /// <summary>
        /// Width multiplier for the spawned effect, also applied to particle emission; it is not
        /// shown in the inspector.
        /// </summary>
        [HideInInspector]
        public float m_xScale = 1.0f;

        public GameObject                   m_barrierEffect;
        public Vector3                      m_offset;
        public bool                         m_hideEffect;
        public float                        m_effectShowDistance;
        public bool                         m_doNotDispose = false;
        public bool                         m_doNotInvalidate = false;
        #endregion

        #region Private Fields

        private GameObject              m_effectInstance;
        
        private bool                    m_destroyed = false;
        private bool                    quitting = false;

        #endregion

        #region MonoBehaviour Methods

        private void Awake()
        {
            // Barriers start inactive unless m_doNotInvalidate is set, so something else has to
            // activate them.
            if (!this.m_doNotInvalidate)
            {
                this.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            if (this.m_barrierEffect != null && !this.m_hideEffect)
            {
                this.InstantiateEffect();
            }

            if (this.m_doNotDispose)
            {
                // Once detached, the barrier is no longer destroyed or deactivated along with its
                // former parent.
                this.transform.parent = null;
            }
        }
        private void InstantiateEffect()
        {
            // Only one effect instance is kept at a time.
            if (this.m_effectInstance != null)
            {
                return;
            }
            
            this.m_effectInstance = Instantiate(this.m_barrierEffect, this.transform.position + this.m_offset, this.transform.rotation) as GameObject;
            this.m_effectInstance.transform.localScale = new Vector3(this.m_xScale, 1.0f, 1.0f);
            var effects = this.m_effectInstance.GetComponentsInChildren<ParticleSystem>();
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    var effect = effects[i];
                    effect.emissionRate *= this.m_xScale;
                }
            }
        }

        private void OnDisable()
        {
            if (this.quitting)
            {
                return;
            }

            if (m_destroyed)
            {
                return;
            }

            if (this.m_effectInstance != null)
            {
                BarrierEffectScript effectScript = this.m_effectInstance.GetComponent<BarrierEffectScript>();
                // The reference is dropped only when the effect can fade itself; an effect without
                // BarrierEffectScript stays held and is destroyed in OnDestroy.
                if (effectScript != null)
                {
                    effectScript.Disappear();
                    this.m_effectInstance = null;
                }
            }
        }

        private void OnDestroy()
        {
            if (this.quitting)
            {
                return;
            }

            this.m_destroyed = true;
            if (this.m_effectInstance != null)
            {
                Destroy(this.m_effectInstance);
                this.m_effectInstance = null;
            }
        }

        /// <summary>
        /// Makes the disable and destroy callbacks that run during shutdown return early.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.quitting = true;
        }

        private void Update()
        {
            if (this.m_destroyed)
            {
                return;
            }

            if (this.m_effectInstance != null)
            {
                return;
            }

            if (Engine.Instance.Player == null)
            {
                return;
            }
            // Example: with m_effectShowDistance 10, a player 8 units away spawns the effect; at
            // 12 nothing happens.
            float distance = (Engine.Instance.Player.Position - this.gameObject.transform.position).magnitude;
            if (distance < this.m_effectShowDistance)
            {
                this.InstantiateEffect();
            }
        }
        #endregion
    }
}
