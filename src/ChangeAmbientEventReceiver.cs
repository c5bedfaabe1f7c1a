/*
 * Fades RenderSettings.ambientIntensity from its value at trigger time to m_ambientIntensity over
 * m_interpolationTime. A state moves from Idle to Start on trigger and to End when the time runs
 * out.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;


public class ChangeAmbientEventReceiver : AbstractTriggerEventReceiver
{
	private const string AmbientIntensityEventName = "Change Ambient";

	private State m_state = State.Idle;
	private float m_elapsedTime;
	private float m_prevIntensity;

	public float m_ambientIntensity = 1f;
	public float m_interpolationTime = 1f;

	enum State
	{
		Idle,
		Start,
		End,
	}

	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == AmbientIntensityEventName)
		{
			m_state = State.Start;
			// Captures the current ambient intensity as the starting point of the fade.
			m_prevIntensity = RenderSettings.ambientIntensity;
		}
	}

	private void Update()
	{
		if (this.m_state != State.Start)
		{
			return;
		}

		m_elapsedTime += Engine.Instance.DeltaTime;

		float amount = 1f;
		// With zero or negative time the target is applied on the first update. For example, a
		// time of 2s from 0.5 to 1 gives 0.75 after 1s.
		if (m_interpolationTime > 0f)
		{
			amount = Mathf.Clamp01(m_elapsedTime / m_interpolationTime);
		}

		float intensity = Mathf.Lerp(m_prevIntensity, m_ambientIntensity, amount);
		RenderSettings.ambientIntensity = intensity;

		// Once the time has passed, the clamped amount is 1, so the last write before End is the
		// exact target.
		if (m_elapsedTime > m_interpolationTime)
		{
			m_state = State.End;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[] { AmbientIntensityEventName };
	}
}
