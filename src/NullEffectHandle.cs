using UnityEngine;
using Assets.Script.Engine;

public class NullEffectHandle : IEffectHandle
{

	/// <summary>
	/// Starts active; SetActive only changes this flag.
	/// </summary>
	private bool m_activeSelf = true;

	// Constructor
	public NullEffectHandle()
	{
	}

	public void Destroy(bool destroyNow = false)
	{
	}

	public bool TryKillAllParticles()
	{
		// Reports finished at once, so any wait for particles ends immediately.
		return true;
	}

	public void ChangeTimerDestructSpeed(float animationSpeed)
	{
	}

	public void ChangeParticlesSpeed(float animationSpeed)
	{
	}

	public void ChangeEffectsSpeed(float animationSpeed)
	{
	}

	public bool ActiveSelf
	{
		get { return m_activeSelf; }
	}

	public Vector3 Position
	{
		get;
		set;
	}

	/// <summary>
	/// Starts as default(Quaternion), not Quaternion.identity.
	/// </summary>
	public Quaternion Rotation
	{
		get;
		set;
	}

	public void SetActive(bool active)
	{
		m_activeSelf = active;
	}

	public void Hide(bool hide)
	{
	}

	public GameObject EffectInstance
	{
		get { return null; }
	}
}
