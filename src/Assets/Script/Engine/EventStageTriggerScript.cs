/*
 * Trigger volume that reports a player's entry to the EventStageScript on its parent object and
 * then deactivates itself, so one trigger reports at most one entry while active. Entries from
 * character controllers, colliders not tagged "Creature", non-player creatures, or entries seen on
 * a non-host are ignored.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
	/// <summary>
	/// 이벤트 스테이지 트리거
	/// </summary>
	public class EventStageTriggerScript : MonoBehaviour
	{
		public EventStageTriggerType m_type;

		void Awake()
		{
			gameObject.layer = LayerMask.NameToLayer("Trigger");
		}

		void OnTriggerEnter(Collider other)
		{
			if (other is CharacterController)
			{
				return;
			}

			if (!other.CompareTag("Creature"))
			{
				return;
			}

			CreatureScript creature = other.gameObject.GetComponent<CreatureScript>();
			if (Util.IsNull(creature))
			{
				return;
			}
			if (creature.CreatureType != CreatureType.Player)
			{
				return;
			}
			// A non-host returns here without deactivating, so on those clients the trigger stays
			// active.
			if (!Engine.Instance.IsHost)
			{
				return;
			}

			PlayerEnter();
		}

		private void PlayerEnter()
		{
			EventStageScript eventStage = GetEventStageScript();
			if (eventStage != null)
			{
				eventStage.OnPlayerEnterTrigger(m_type);
			}

			// Trigger 제어
			gameObject.SetActive(false);
		}

		private EventStageScript GetEventStageScript()
		{
			return transform.parent.GetComponent<EventStageScript>();
		}
	}
}
