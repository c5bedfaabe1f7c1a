/*
 * Outer trigger box of a respawn zone. Awake finds the manager above it and adds a trigger
 * BoxCollider on the Trigger layer. When an exploration player's collider enters or exits, the
 * event is forwarded to OnActivateRespawn or OnInactiveRespawn.
 */
namespace Assets.Script.Logic.Exploration
{
    using Assets.Script.Engine;
    using UnityEngine;

    public class ExplorationRespawnManagerTriggerScript : MonoBehaviour
    {
        private ExplorationRespawnManagerScript m_parent;
        private BoxCollider m_boxCollder;

        /// <summary>
        /// Reads and writes the collider created in Awake, so it works only after Awake has run.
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

        public void Awake()
        {
            m_parent = GetComponentInParent<ExplorationRespawnManagerScript>();
            if (m_parent == null)
            {
                Debug.LogError("ExplorationRespawnManagerScript not found");
            }
            m_boxCollder = gameObject.AddComponent<BoxCollider>();
            m_boxCollder.isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("Trigger");
        }

        private void OnTriggerEnter(Collider other)
        {
            // CharacterController colliders are skipped, and colliders that resolve to no player
            // are ignored below.
            if (other is CharacterController)
            {
                return;
            }

            CreatureScript player = Util.GetExplorationPcFromCollider(other);
            if (null == player)
                return;

            m_parent.OnActivateRespawn(player);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other is CharacterController)
            {
                return;
            }

            CreatureScript player = Util.GetExplorationPcFromCollider(other);
            if (null == player)
                return;

            m_parent.OnInactiveRespawn(player);
        }
    }
}
