/*
 * Makes its object a trigger volume. Exploration characters entering or leaving it are reported to
 * the ExplorationRespawnManagerScript on this object or a parent, through OnActivateBattleEnter
 * and OnDeactivateBattleEnter.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationBattleEnterTriggerScript : MonoBehaviour
    {
        private ExplorationRespawnManagerScript m_parent;
        private BoxCollider m_boxCollder;

        /// <summary>
        /// Reads and writes the BoxCollider that Awake adds, so it can be used only after Awake has
        /// run.
        /// </summary>
        public Vector3 ColliderSize
        {
            get
            {
                return m_boxCollder.size;
            }
            set
            {
                m_boxCollder.size = value;
            }
        }

        /// <summary>
        /// The collider is added at runtime and placed on the "Trigger" layer. A missing manager is
        /// logged as an error, but setup still continues.
        /// </summary>
        public void Awake()
        {
            m_parent = GetComponentInParent<ExplorationRespawnManagerScript>();
            if(null == m_parent)
            {
                Debug.LogError("ExplorationRespawnManagerScript not found");
            }

            m_boxCollder = gameObject.AddComponent<BoxCollider>();
            m_boxCollder.isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("Trigger");
        }

        private void OnTriggerEnter(Collider other)
        {
            // CharacterController colliders are skipped, so a character is counted only through
            // other colliders for which Util.GetExplorationPcFromCollider returns non-null.
            if (other is CharacterController) return;

            var attacker = Util.GetExplorationPcFromCollider(other);
            if (attacker == null)
            {
                return;
            }

            m_parent.OnActivateBattleEnter(attacker);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other is CharacterController) return;

            var attacker = Util.GetExplorationPcFromCollider(other);
            if (attacker == null)
            {
                return;
            }

            m_parent.OnDeactivateBattleEnter(attacker);
        }
    }
}
