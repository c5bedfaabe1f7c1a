/*
 * Box trigger that starts the parent RespawnManagerScript when the local player enters and begins
 * its inactivation when they leave. CharacterController colliders are ignored, as are creatures
 * that are not the local player. On entry the box grows by m_colliderExpansionFactor, so the
 * player has to move further out before exit fires. On exit the box goes back to its original
 * size.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    public class RespawnManagerTriggerScript : MonoBehaviour
    {
        public float m_colliderExpansionFactor = 1.0f;
        private BoxCollider m_boxCollider;
        private Vector3 m_originalSize;

        private RespawnManagerScript m_parent;

        private void Awake()
        {
            m_boxCollider = GetComponent<BoxCollider>();
            m_originalSize = m_boxCollider.size;
            // Only an error is logged when no parent is found, and the trigger callbacks then use
            // m_parent without checking it.
            m_parent = GetComponentInParent<RespawnManagerScript>();
            if (m_parent == null)
            {
                Debug.LogError("RespawnManagerScript not found");
            }
            gameObject.layer = LayerMask.NameToLayer("Trigger");
        }

        private void OnTriggerEnter(Collider other)
        {
            if ( null != other as CharacterController )
                return;

            CreatureScript pc = Util.GetPcFromCollider(other, false);
            if (pc == null)
            {
                return;
            }
            if (!pc.IsMySelf)
            {
                return;
            }
            m_parent.Activate();
            m_boxCollider.size = m_colliderExpansionFactor * m_originalSize;
        }

        private void OnTriggerExit(Collider other)
        {
            if (null != other as CharacterController)
                return;

            CreatureScript pc = Util.GetPcFromCollider(other, false);
            if (pc == null)
            {
                return;
            }
            if (!pc.IsMySelf)
            {
                return;
            }
            m_parent.Inactivating();
            m_boxCollider.size = m_originalSize;
        }
    }
}
