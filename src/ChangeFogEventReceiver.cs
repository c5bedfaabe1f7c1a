/*
 * Fades the scene fog from its settings at trigger time to the Start and End distances and Color
 * over m_interpolationTime, on the "start" event. Fog start distance, end distance and colour move
 * together with the same interpolation amount. A state enum gates the work: Idle until triggered,
 * Start while fading, End afterwards.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;


public class ChangeFogEventReceiver : AbstractTriggerEventReceiver
{
	private const string StartEventName = "start";

	private State m_state = State.Idle;
	private float m_elapsedTime;
	
	private float m_prevFogStart;
	private float m_prevFogEnd;
	private Color m_prevFogColor;

	/// <summary>
	/// Target fog values. These public fields share names with the nested State members but are
	/// separate: the code reaches them through this.
	/// </summary>
	public float Start = 10;
	public float End = 100;
	public Color Color = Color.white;

	public float m_interpolationTime = 1f;

	enum State
	{
		Idle,
		Start,
		End,
	}

	protected override void AwakeImpl()
	{
		m_state = State.Idle;
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == StartEventName)
		{
			m_state = State.Start;
			
			// The current fog settings are captured here as the starting point, so the fade begins
			// from whatever is active when the event fires.
			m_prevFogStart = RenderSettings.fogStartDistance;
			m_prevFogEnd = RenderSettings.fogEndDistance;
			m_prevFogColor = RenderSettings.fogColor;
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
			// Zero or negative time jumps straight to the targets. For example, with a time of 4s,
			// after 1s the start distance is a quarter of the way to its target.
			amount = Mathf.Clamp01(m_elapsedTime / m_interpolationTime);
		}

		float start = Mathf.Lerp(m_prevFogStart, this.Start, amount);
		float end = Mathf.Lerp(m_prevFogEnd, this.End, amount);
		Color color = Color.Lerp(m_prevFogColor, this.Color, amount);
		
		RenderSettings.fogStartDistance = start;
		RenderSettings.fogEndDistance = end;
		RenderSettings.fogColor = color;

		// The amount is clamped, so the final frame before End writes the exact target values.
		if (m_elapsedTime > m_interpolationTime)
		{
			m_state = State.End;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[] { StartEventName };
	}
}
