/*
 * Plays the damage-flash material effect on this object at random intervals, as though it were
 * being hit. Each period is one of m_periodRandomCount + 1 evenly spaced values from m_minPeriod
 * to m_maxPeriod. Event 0 ("on") starts the flashing and event 1 ("off") stops it, and Update
 * advances the timer and the indicator each frame.
 */
using Assets.Script.Engine;
using System;
using UnityEngine;

public class FakeHitIndicateEventReceiver : AbstractTriggerEventReceiver
{
	private const string OnEventName = "on";

	private const string OffEventName = "off";

	public float m_minPeriod = 1f;

	public float m_maxPeriod = 2f;

	public int m_periodRandomCount = 10;

	public bool m_turnOnStart = true;

	private float m_periodSlice;

	private float m_nextPeriod;

	public bool m_isMyTeam;

	private HitOrInvincibleIndicator m_indicator;

	private float m_time;

	private bool m_on;

	protected override void AwakeImpl()
	{
		this.m_indicator = new HitOrInvincibleIndicator(base.gameObject, false);
		// Example: min 1, max 2, count 10 give a slice of 0.1, so the periods are 1.0, 1.1, ...
		// 2.0.
		this.m_periodSlice = (this.m_maxPeriod - this.m_minPeriod) / (float)this.m_periodRandomCount;
		if (this.m_turnOnStart)
		{
			this.TurnOn();
		}
	}

	private void TurnOn()
	{
		this.m_nextPeriod = this.GetNextPeriod();
		// Starts at a random phase, so the first flash comes after between zero and one period.
		this.m_time = UnityEngine.Random.Range(0f, this.m_nextPeriod);
		this.m_on = true;
	}

	private void TurnOff()
	{
		this.m_indicator.Stop();
		this.m_time = 0f;
		this.m_on = false;
	}

	private float GetNextPeriod()
	{
		// Random.Range with ints excludes its upper bound, so the + 1 makes m_maxPeriod reachable.
		float sliceCount = (float)UnityEngine.Random.Range(0, this.m_periodRandomCount + 1);
		return this.m_minPeriod + sliceCount * this.m_periodSlice;
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		switch (eventIndex)
		{
		case 0:
			this.TurnOn();
			break;
		case 1:
			this.TurnOff();
			break;
		}
	}

	private void Update()
	{
		if (!this.m_on)
		{
			return;
		}
		this.m_time += Assets.Script.Engine.Engine.Instance.DeltaTime;
		if (this.m_nextPeriod < this.m_time)
		{
			// Drops whole elapsed periods and keeps the remainder; time 2.3 with period 1.1 leaves
			// 0.1, which then counts toward the new period.
			this.m_time -= Mathf.Floor(this.m_time / this.m_nextPeriod) * this.m_nextPeriod;
			this.m_nextPeriod = this.GetNextPeriod();
			this.m_indicator.PlayDamageMaterialEffect(this.m_isMyTeam, this.IsCritical(), 1f);
		}
		// Advances the indicator every frame while on, so a started flash keeps animating.
		this.m_indicator.Update(false);
	}

	private bool IsCritical()
	{
		return false;
	}

	protected override string[] GetEventNames()
	{
		return new string[]
		{
			"on",
			"off"
		};
	}
}
