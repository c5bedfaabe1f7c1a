/*
 * When the object wakes, it is tagged and moved to the ExplorationPc layer. If a capsule collider
 * is found on it or a parent, a trigger capsule of the same shape is added, together with a
 * kinematic rigidbody.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationPcCollider : MonoBehaviour
	{
		CapsuleCollider m_capsuleCollider = null;

		void Awake()
		{
			tag = "ExplorationPc";
			gameObject.layer = LayerMask.NameToLayer("ExplorationPc");

			var creatureCollider = GetComponentInParent<CapsuleCollider>();
			if(creatureCollider == null) return;

			m_capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
			m_capsuleCollider.isTrigger = true;
			m_capsuleCollider.center = creatureCollider.center;
			m_capsuleCollider.radius = creatureCollider.radius;
			m_capsuleCollider.height = creatureCollider.height;
			m_capsuleCollider.direction = creatureCollider.direction;

			// Kinematic, so that physics never moves the object while the trigger still reports
			// contacts.
			var rigidBody = gameObject.AddComponent<Rigidbody>();
			rigidBody.isKinematic = true;
		}

		public void Invalidate()
		{
			// Nothing happens if Awake found no capsule collider to copy.
			if(m_capsuleCollider != null)
				m_capsuleCollider.enabled = false;
		}
	}
}
