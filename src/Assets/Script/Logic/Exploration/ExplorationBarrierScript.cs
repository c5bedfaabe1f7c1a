/*
 * Shows a copy of m_barrierEffect at this object's position and rotation while the component is
 * enabled, and destroys it on disable. The copy is stretched along x by m_xScale. Each child
 * particle system's emission rate is multiplied by the same factor so the density follows the
 * width.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationBarrierScript : MonoBehaviour
    {
        public GameObject m_barrierEffect;
        private GameObject m_effectInstance;
        public float m_xScale = 1.0f;

        private void OnEnable()
        {
            InstantiateEffect();
        }

        private void OnDisable()
        {
            DestroyEffect();
        }

        private void InstantiateEffect()
        {
            // Destroying first ensures that enabling again never leaves two effect instances
            // alive.
            DestroyEffect();

            if (m_effectInstance != null)
            {
                return;
            }

            m_effectInstance = Instantiate(m_barrierEffect, transform.position,
                transform.rotation) as GameObject;
            m_effectInstance.transform.localScale = new Vector3(m_xScale, 1.0f, 1.0f);

            // 파티클 양 증가
            var particleSystems = m_effectInstance.GetComponentsInChildren<ParticleSystem>();
            if (particleSystems != null)
            {
                for (var i = 0; i < particleSystems.Length; ++i)
                {
                    var ps = particleSystems[i];
                    // For example, with m_xScale 2, a system emitting 10 particles per second
                    // emits 20.
                    ps.emissionRate *= m_xScale;
                }
            }
        }

        private void DestroyEffect()
        {
            if (m_effectInstance != null)
            {
                Destroy(m_effectInstance);
                m_effectInstance = null;
            }
        }
    }
}
