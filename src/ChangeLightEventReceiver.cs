/*
 * Fades m_light's intensity to m_intensity over m_interpolationTime when "start" fires. It enables
 * the light only while the intensity is above zero.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;


public class ChangeLightEventReceiver : AbstractTriggerEventReceiver
{
	private const string StartEventName = "start";
	
	public Light m_light;

	private State m_state = State.Idle;
	private float m_elapsedTime;
	private float m_prevIntensity;

	public float m_intensity = 1f;
	public float m_interpolationTime = 1f;

	enum State
	{
		Idle,
		Start,
		End,
	}

	protected override void AwakeImpl()
	{
		// Syncs the light's enabled flag with its initial intensity.
		CheckEnable();
		
		m_state = State.Idle;
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == StartEventName)
		{
			m_state = State.Start;
			
			if (m_light == null)
			{
				// With no light assigned, the start and target are equal and Update changes
				// nothing visible.
				m_prevIntensity = m_intensity;
			}
			else
			{
				m_prevIntensity = m_light.intensity;
			}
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
		if (m_interpolationTime > 0f)
		{
			amount = Mathf.Clamp01(m_elapsedTime / m_interpolationTime);
		}

		float intensity = Mathf.Lerp(m_prevIntensity, m_intensity, amount);
		if (m_light != null)
		{
			m_light.intensity = intensity;
			
			// Re-checked every frame, so a fade to zero switches the light off and a fade up from
			// zero switches it back on.
			CheckEnable();
		}

		if (m_elapsedTime > m_interpolationTime)
		{
			m_state = State.End;
		}
	}
	
	private void CheckEnable()
	{
		if (m_light == null)
		{
			return;
		}
		
		m_light.enabled = m_light.intensity > 0;
	}

	protected override string[] GetEventNames()
	{
		return new string[] { StartEventName };
	}
}
