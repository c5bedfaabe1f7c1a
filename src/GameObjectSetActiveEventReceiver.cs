/*
 * Shows or hides this GameObject on "activate" and "deactivate", with optional delays and an
 * optional life time after activation. Update does not run while the object is inactive. The
 * activate delay is therefore timed by a separate DelayedActivator object that calls DoActivate.
 * The deactivate delay and the life time are counted down in Update with the engine's delta time.
 * States move DeActivate, ActivateDelayed, Activate, DeActivateDelayed and back to DeActivate.
 */
using System;
using UnityEngine;

public class GameObjectSetActiveEventReceiver : AbstractTriggerEventReceiver
{
	private enum State
	{
		ActivateDelayed,
		Activate,
		DeActivateDelayed,
		DeActivate
	}

	private const string ActivateEventName = "activate";

	private const string DeActivateEventName = "deactivate";

	public float m_activateDelayTime;

	public float m_deActivateDelayTime;

	public float m_activateLifeTime;

	public bool m_initActive;

	private GameObject m_activatorGameObject;

	private GameObjectSetActiveEventReceiver.State m_state;

	private float m_remainTime;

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
		if (this.m_initActive)
		{
			this.m_state = GameObjectSetActiveEventReceiver.State.Activate;
			this.m_remainTime = this.m_activateLifeTime;
			return;
		}
		this.m_state = GameObjectSetActiveEventReceiver.State.DeActivate;
		// Without m_initActive the object starts hidden and waits for "activate".
		base.gameObject.SetActive(false);
	}

	private void DestroyActivatorGO()
	{
		if (this.m_activatorGameObject == null)
		{
			return;
		}
		UnityEngine.Object.Destroy(this.m_activatorGameObject);
		this.m_activatorGameObject = null;
	}

	private void CreateActivatorGO()
	{
		// Any pending delayed activation is cancelled before a new one starts.
		this.DestroyActivatorGO();
		// A separate root object is needed because this object is hidden while the delay runs.
		this.m_activatorGameObject = new GameObject("GameObjectSetActiveEventReceiver_Activator");
		DelayedActivator delayedActivator = this.m_activatorGameObject.AddComponent<DelayedActivator>();
		delayedActivator.Play(this.m_activateDelayTime, new Action(this.DoActivate));
	}

	private void DoActivate()
	{
		base.gameObject.SetActive(true);
		this.m_state = GameObjectSetActiveEventReceiver.State.Activate;
		this.m_remainTime = this.m_activateLifeTime;
	}

	public override void TriggerActivate(Assets.Script.Engine.CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (this.EventNames[eventIndex] != null)
		{
			if (!(this.EventNames[eventIndex] == "activate"))
			{
				if (this.EventNames[eventIndex] == "deactivate")
				{
					// From Activate a delayed hide begins. From ActivateDelayed the pending
					// activation is cancelled and the object stays hidden. From DeActivateDelayed
					// the hide countdown restarts.
					if (this.m_state == GameObjectSetActiveEventReceiver.State.Activate)
					{
						this.DestroyActivatorGO();
						this.m_state = GameObjectSetActiveEventReceiver.State.DeActivateDelayed;
						this.m_remainTime = this.m_deActivateDelayTime;
					}
					else if (this.m_state == GameObjectSetActiveEventReceiver.State.ActivateDelayed)
					{
						this.DestroyActivatorGO();
						this.m_state = GameObjectSetActiveEventReceiver.State.DeActivate;
						this.m_remainTime = 0f;
					}
					else if (this.m_state == GameObjectSetActiveEventReceiver.State.DeActivateDelayed)
					{
						this.DestroyActivatorGO();
						this.m_remainTime = this.m_deActivateDelayTime;
					}
				}
			}
			else if (this.m_state != GameObjectSetActiveEventReceiver.State.Activate)
			{
				if (this.m_activateDelayTime <= 0f)
				{
					this.DoActivate();
				}
				else
				{
					this.m_state = GameObjectSetActiveEventReceiver.State.ActivateDelayed;
					this.m_remainTime = this.m_activateDelayTime;
					this.CreateActivatorGO();
				}
			}
		}
	}

	private void Update()
	{
		// Nothing counts down while waiting for the helper or while hidden.
		if (this.m_state == GameObjectSetActiveEventReceiver.State.ActivateDelayed)
		{
			return;
		}
		if (this.m_state == GameObjectSetActiveEventReceiver.State.DeActivate)
		{
			return;
		}
		// Clamped at zero so the checks below see an exact stop.
		this.m_remainTime = Mathf.Max(this.m_remainTime - Assets.Script.Engine.Engine.Instance.DeltaTime, 0f);
		switch (this.m_state)
		{
		case GameObjectSetActiveEventReceiver.State.Activate:
			// A life time of zero or less keeps the object active until deactivated; life time 3
			// hides it 3 seconds after activation.
			if (this.m_activateLifeTime > 0f && this.m_remainTime <= 0f)
			{
				base.gameObject.SetActive(false);
				this.m_state = GameObjectSetActiveEventReceiver.State.DeActivate;
				this.m_remainTime = this.m_activateLifeTime;
			}
			break;
		case GameObjectSetActiveEventReceiver.State.DeActivateDelayed:
			if (this.m_remainTime <= 0f)
			{
				base.gameObject.SetActive(false);
				this.m_state = GameObjectSetActiveEventReceiver.State.DeActivate;
			}
			break;
		}
	}
}
