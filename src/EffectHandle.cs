/*
 * Wraps one effect GameObject behind IEffectHandle, so callers can move, show, hide, speed up,
 * stop and destroy it. The component arrays it touches (renderers, particle systems, timer
 * destructs, animator speed controls) are fetched from GameObjectPool on first use and cached for
 * the handle's lifetime. Every public member checks the wrapped object for null first. Once
 * Destroy has run, later calls do nothing and return defaults. The constructor calls Hide(false),
 * which fills the renderer cache at once and enables every renderer.
 */
using UnityEngine;
using Assets.Script.Engine;

public class EffectHandle : IEffectHandle
{
	/// <summary>
	/// Owned until Destroy hands it back to the pool and clears it; all the null checks below key
	/// off this field.
	/// </summary>
	protected GameObject m_effectGameObject;
	/// <summary>
	/// Each cache stays null until its TryCreate method runs, then holds the array for good;
	/// Destroy does not clear it.
	/// </summary>
	protected Renderer[] m_renderers;
	protected ParticleSystem[] m_particles;
	protected TimerDestruct[] m_timeDestructs;
	protected EffectAnimatorSpeedControl[] m_effectAnimators;

	// Constructor
	public EffectHandle(GameObject effectGameObject)
	{
		m_effectGameObject = effectGameObject;
		m_renderers        = null;
		m_particles        = null;
		m_timeDestructs    = null;
		m_effectAnimators  = null;
		// Builds the renderer cache and turns every renderer on, so a reused pooled object never
		// starts hidden.
		Hide(false);
	}

	/// <summary>
	/// destroyNow is forwarded to the pool. Clearing the field makes a second call a no-op and
	/// turns every later call into a no-op.
	/// </summary>
	public virtual void Destroy(bool destroyNow = false)
	{
		if (m_effectGameObject != null)
		{
			GameObjectPool.Destroy(m_effectGameObject, true, destroyNow);
			m_effectGameObject = null;
		}
	}

	/// <summary>
	/// Runs at most once per handle. If the object is already gone, the cache stays null; callers
	/// check the object first, so they never reach an empty cache this way.
	/// </summary>
	private void TryCreateParticles()
	{
		if (m_particles != null)
		{
			return;
		}

		if (m_effectGameObject == null)
		{
			return;
		}

		m_particles = GameObjectPool.GetParticlesInChildren(m_effectGameObject);
	}

	private void TryCreateRenderers()
	{
		if (m_renderers != null)
		{
			return;
		}

		if (m_effectGameObject == null)
		{
			return;
		}

		m_renderers = GameObjectPool.GetRenderersInChildren(m_effectGameObject);
	}

	private void TryCreateTimerDestructs()
	{
		if (m_timeDestructs != null)
		{
			return;
		}

		if (m_effectGameObject == null)
		{
			return;
		}

		m_timeDestructs = GameObjectPool.GetTimerDestructsInChildren(m_effectGameObject);
	}

	private void TryCreateEffectAnimator()
	{
		if (m_effectAnimators != null)
		{
			return;
		}

		if (m_effectGameObject == null)
		{
			return;
		}

		m_effectAnimators = GameObjectPool.GetEffectAnimatorsInChildren(m_effectGameObject);
	}

	/// <summary>
	/// Stops every non-null system. It returns false while any of them still has live particles and
	/// true once all counts reach zero, so it can be called repeatedly until it succeeds. It
	/// returns false only when the object is gone.
	/// </summary>
	public bool TryKillAllParticles()
	{
		if (m_effectGameObject == null)
		{
			return false;
		}

		TryCreateParticles();

		// With no particle systems there is nothing to wait for, so the effect counts as finished.
		if (m_particles.Length == 0)
		{
			return true;
		}

		bool particlesFinish = true;
		for (int i = 0; i < m_particles.Length; ++i)
		{
			ParticleSystem particle = m_particles[i];
			if (particle == null)
			{
				continue;
			}

			particle.Stop();

			// Stop ends emission but can leave particles alive, so finished means a zero count,
			// not merely stopped.
			if (particle.particleCount > 0)
			{
				particlesFinish = false;
			}
		}

		return particlesFinish;
	}

	/// <summary>
	/// Pushes one speed value to every cached TimerDestruct; the loop reads Length, so it relies on
	/// the pool returning an array.
	/// </summary>
	public void ChangeTimerDestructSpeed(float animationSpeed)
	{
		if (m_effectGameObject == null)
		{
			return;
		}

		TryCreateTimerDestructs();

		for (int i = 0; i < m_timeDestructs.Length; ++i)
		{
			TimerDestruct timerDestruct = m_timeDestructs[i];
			if (timerDestruct == null)
			{
				continue;
			}

			timerDestruct.Speed = animationSpeed;
		}
	}

	public void ChangeParticlesSpeed(float animationSpeed)
	{
		if (m_effectGameObject == null)
		{
			return;
		}

		TryCreateParticles();

		for (int i = 0; i < m_particles.Length; ++i)
		{
			ParticleSystem particle = m_particles[i];
			if (particle == null)
			{
				continue;
			}

			// Unlike the other speed setters, this writes to Unity's ParticleSystem.playbackSpeed
			// rather than to a project component.
			particle.playbackSpeed = animationSpeed;
		}
	}

	public void ChangeEffectsSpeed(float animationSpeed)
	{
		if (m_effectGameObject == null)
		{
			return;
		}

		TryCreateEffectAnimator();

		for (int i = 0; i < m_effectAnimators.Length; ++i)
		{
			EffectAnimatorSpeedControl effectAnimator = m_effectAnimators[i];
			if (effectAnimator == null)
			{
				continue;
			}

			effectAnimator.Speed = animationSpeed;
		}
	}

	/// <summary>
	/// Reads and writes world-space values; with no object the getter gives Vector3.zero and the
	/// setter is ignored.
	/// </summary>
	public virtual Vector3 Position
	{
		get
		{
			if (m_effectGameObject == null)
			{
				return Vector3.zero;
			}

			return m_effectGameObject.transform.position;
		}
		set
		{
			if (m_effectGameObject == null)
			{
				return;
			}

			m_effectGameObject.transform.position = value;
		}
	}

	public virtual Quaternion Rotation
	{
		get
		{
			if (m_effectGameObject == null)
			{
				return Quaternion.identity;
			}

			return m_effectGameObject.transform.rotation;
		}
		set
		{
			if (m_effectGameObject == null)
			{
				return;
			}

			m_effectGameObject.transform.rotation = value;
		}
	}

	public void SetActive(bool active)
	{
		if (m_effectGameObject == null)
		{
			return;
		}

		m_effectGameObject.SetActive(active);
	}

	/// <summary>
	/// Reports the object's own flag, not whether its parents are active; false once destroyed.
	/// </summary>
	public bool ActiveSelf
	{
		get
		{
			if (m_effectGameObject == null)
			{
				return false;
			}

			return m_effectGameObject.activeSelf;
		}
	}

	/// <summary>
	/// Toggles renderers only, so the object stays active and its timers and particles keep
	/// simulating while hidden.
	/// </summary>
	public virtual void Hide(bool hide)
	{
		if (m_effectGameObject == null)
		{
			return;
		}

		TryCreateRenderers();

		for (int i = 0; i < m_renderers.Length; ++i)
		{
			if (m_renderers[i] == null)
			{
				continue;
			}
			// hide=true sets enabled=false; null entries from destroyed children are skipped.
			m_renderers[i].enabled = !hide;
		}
	}

	/// <summary>
	/// Null after Destroy.
	/// </summary>
	public GameObject EffectInstance
	{
		get { return m_effectGameObject; }
	}

}
