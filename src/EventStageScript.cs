/*
 * Manages creatures placed as children of the stage object. At awake they are detached, get their
 * indicator and HP gauge hidden, and are either initialised or left inactive until activation. The
 * "activate" event or an ActivateCombat trigger starts their AI, while "deactivate" or
 * DeactivateCombat makes them stand and dismiss after m_dismissDelay. m_activated makes each call
 * act only when the state changes. Update watches monster-type creatures and, the first time none
 * is alive, fires m_whenAllMonsterDead once with the player as activator.
 */
using Assets.Script.Engine;
using System.Collections.Generic;
using UnityEngine;

public class EventStageScript : AbstractTriggerEventReceiver, IEventReceiverContainer
{
	private const string ActivateEventName = "activate";

	private const string DeActivateEventName = "deactivate";

	public bool m_initDeactivate;

	public bool m_triggerDeactivate = true;

	public float m_dismissDelay = 15f;

	private bool m_activated;

	private List<CreatureScript> m_creatures;

	public EventReceiveSocket[] m_whenAllMonsterDead = new EventReceiveSocket[0];

	private bool m_allMonsterDead;

	public bool Activate
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
		}
	}

	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			yield return new KeyValuePair<string, EventReceiveSocket[]>("All Monster Dead", this.m_whenAllMonsterDead);
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[]
		{
			"activate",
			"deactivate"
		};
	}

	protected override void AwakeImpl()
	{
		this.InitCreatures();
	}

	private void InitCreatures()
	{
		CreatureScript[] creatures = base.gameObject.GetComponentsInChildren<CreatureScript>();
		this.m_creatures = new List<CreatureScript>(creatures.Length);
		for (int i = 0; i < creatures.Length; i++)
		{
			CreatureScript c = creatures[i];
			this.InitCreature(c);
		}
	}

	private void InitCreature(CreatureScript creature)
	{
		this.m_creatures.Add(creature);
		// Detached, so the creatures no longer follow this object's transform or active state.
		creature.transform.parent = null;
		if (creature.m_isSpawnClimbing)
		{
			Util.PresetBeforeClimbingSpawn(creature);
		}
		creature.HideIndicator = true;
		creature.ShouldShowHpGauge = false;
		if (this.m_initDeactivate)
		{
			// Deferred creatures are initialised later in ActivateCreatures.
			creature.Activate = false;
		}
		else
		{
			Util.CreatureInitAction(creature, Assets.Script.Engine.Engine.Instance.IsHost, false, false, false, StageElementTable.GetElementalType(Assets.Script.Engine.Engine.Instance.MapID.RawValue, -1, creature), StageElementTable.CreateElementalInfo(Assets.Script.Engine.Engine.Instance.MapID.RawValue, -1, creature));
		}
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		// An event with a null name does nothing, but the trigger below is still deactivated.
		if (this.EventNames[eventIndex] != null)
		{
			if (!(this.EventNames[eventIndex] == "activate"))
			{
				if (this.EventNames[eventIndex] == "deactivate")
				{
					this.DismissCreatures();
				}
			}
			else
			{
				this.ActivateCreatures();
			}
		}
		if (this.m_triggerDeactivate)
		{
			// Whatever the event, the firing trigger object is switched off when
			// m_triggerDeactivate is set.
			trigger.SetActive(false);
		}
	}

	public void OnPlayerEnterTrigger(EventStageTriggerType type)
	{
		if (type != EventStageTriggerType.ActivateCombat)
		{
			if (type == EventStageTriggerType.DeactivateCombat)
			{
				this.DismissCreatures();
			}
		}
		else
		{
			this.ActivateCreatures();
		}
	}

	private void DismissCreatures()
	{
		if (!this.m_activated)
		{
			return;
		}
		this.m_activated = false;
		foreach (CreatureScript current in this.m_creatures)
		{
			if (!Util.IsNull(current))
			{
				current.Stand();
				current.Dismiss(this.m_dismissDelay);
			}
		}
	}

	public void ActivateCreatures()
	{
		if (this.m_activated)
		{
			return;
		}
		this.m_activated = true;
		foreach (CreatureScript creatureScript in this.m_creatures)
		{
			if (!Util.IsNull(creatureScript))
			{
				// Deferred creatures are re-activated and re-initialised on every activation,
				// including a second one after a dismiss.
				if (this.m_initDeactivate)
				{
					creatureScript.Activate = true;
					Util.CreatureInitAction(creatureScript, Assets.Script.Engine.Engine.Instance.IsHost, false, false, false, StageElementTable.GetElementalType(Assets.Script.Engine.Engine.Instance.MapID.RawValue, -1, creatureScript), StageElementTable.CreateElementalInfo(Assets.Script.Engine.Engine.Instance.MapID.RawValue, -1, creatureScript));
				}
				creatureScript.InitAI();
			}
		}
	}

	private void Update()
	{
		this.CheckAllMonsterDead();
	}

	private void CheckAllMonsterDead()
	{
		if (this.m_allMonsterDead)
		{
			return;
		}
		// Null and non-monster creatures are ignored; with none to check, allDead stays true and
		// the sockets fire on the first Update.
		bool allDead = true;
		foreach (CreatureScript creatureScript in this.m_creatures)
		{
			if (!Util.IsNull(creatureScript))
			{
				if (CreatureTypeHelper.IsMonsterType(creatureScript.CreatureType))
				{
					if (!creatureScript.IsDead)
					{
						allDead = false;
						break;
					}
				}
			}
		}
		// Once set, the flag latches, so the sockets fire only once.
		this.m_allMonsterDead = allDead;
		if (this.m_allMonsterDead)
		{
			this.WhenAllMonsterDead();
		}
	}

	private void WhenAllMonsterDead()
	{
		EventReceiveSocket[] whenAllMonsterDead = this.m_whenAllMonsterDead;
		for (int i = 0; i < whenAllMonsterDead.Length; i++)
		{
			EventReceiveSocket eventReceiveSocket = whenAllMonsterDead[i];
			eventReceiveSocket.Activate(Assets.Script.Engine.Engine.Instance.Player, base.gameObject);
		}
	}

	public void EventReceiverSocketsCleaning()
	{
		if (this.m_whenAllMonsterDead != null)
		{
			this.m_whenAllMonsterDead = EventReceiverSocketsCleaner.Cleaning(this.m_whenAllMonsterDead);
		}
	}
}
