/*
 * Keeps an indicator object on a creature by copying the creature's position, yaw and, optionally,
 * volume-based scale every LateUpdate. Initialize binds the creature and places the indicator at
 * once. OnDisable drops the binding, so after the object is re-enabled nothing moves until
 * Initialize is called again.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CoopIndicatorScript : MonoBehaviour
    {
        public bool m_followScaleByVolume;

        public bool m_followRotation = true;

        [When("m_followScaleByVolume", true)]
        public float m_scaleRatioByVolume = 1.0f;

        private CreatureScript m_creatureHandle;

        private void Awake()
        {
        }

        /// <summary>
        /// Toggles the children rather than this object, so LateUpdate keeps tracking the creature
        /// while the indicator is hidden.
        /// </summary>
        public void Show(bool show)
        {
            for (int i = 0; i < gameObject.transform.childCount; ++i)
                gameObject.transform.GetChild(i).gameObject.SetActive(show);
        }

        public void Initialize(CreatureScript creatureHandle)
        {
            m_creatureHandle = creatureHandle;

            if (Util.IsNull(m_creatureHandle) == true)
                return;

            UpdateTransform();
        }

        private void OnDisable()
        {
            m_creatureHandle = null;
        }

        private void LateUpdate()
        {
            if (Util.IsNull(m_creatureHandle) == true)
                return;

            UpdateTransform();
        }

        private void UpdateTransform()
        {
            // Horizontal position comes from RootPosition and height from Position.y.
            Vector3 position = m_creatureHandle.RootPosition;

            position.y = m_creatureHandle.Position.y;

            transform.position = position;

            if (m_followRotation == true)
            {
                // Only the creature's yaw is copied, so the indicator stays level.
                transform.rotation = Quaternion.Euler(0, m_creatureHandle.RotationY, 0);
            }
            else
            {
                transform.rotation = Quaternion.identity;
            }

            if (m_followScaleByVolume == true)
            {
                // Example: a Volume of 2 with a ratio of 0.5 gives a uniform scale of 4.
                float scale = m_creatureHandle.Volume / m_scaleRatioByVolume;
                transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }
    }
}
