/*
 * Plays a named animation on a pet's Animator together with the matching clip on its
 * MotionSoundScript. The animator and the sound script can arrive in either order. Each setter,
 * and each new animation name, calls UpdateAnimationAndMotionSound, which plays only once both
 * parts are set and a name is stored. A name requested early is therefore played as soon as the
 * last part is supplied.
 */
using UnityEngine;

using Assets.Script.Engine.Pet;
using Assets.Script.Engine;

namespace Assets.Script.Engine.Pet
{
	// not a mono
	public class PetAnimationManager
	{
		private readonly GameObject m_pet;
		private Animator m_animator;
		private string m_currentAnimationName;
		private MotionSoundScript m_motionSoundScript;

		public PetAnimationManager(GameObject pet)
		{
			m_pet = pet;
			m_currentAnimationName = string.Empty;
		}

		public void setAnimator(Animator ani)
		{
			m_animator = ani;
			UpdateAnimationAndMotionSound();
		}

		public void setMotionSound(MotionSoundScript motionSound)
		{
			m_motionSoundScript = motionSound;
			UpdateAnimationAndMotionSound();
		}

		public void DestroyResource()
		{
			m_animator = null;
			if(m_motionSoundScript != null)
			{
				m_motionSoundScript.Destroy();
				UnityEngine.Object.Destroy(m_motionSoundScript.gameObject);
				m_motionSoundScript = null;
			}
		}

		public void PlayAnimation(string animationName)
		{
			// Asking for the current name again does nothing, so calling this every frame does not
			// restart the clip.
			if(m_currentAnimationName != animationName)
			{
				if (Engine.Instance.IsDebugMode)
				{
				}
				m_currentAnimationName = animationName;
				UpdateAnimationAndMotionSound();
			}
		}

		private void UpdateAnimationAndMotionSound()
		{
			if(m_animator == null)
				return;

			if(m_motionSoundScript == null)
				return;

			if(m_currentAnimationName.Length == 0)
				return;

			m_animator.Play(m_currentAnimationName);
			// A tiny manual update applies the Play right away, so the new state is evaluated
			// without waiting for the animator's next regular update.
			m_animator.Update(float.Epsilon);
			m_motionSoundScript.Play(m_currentAnimationName);
		}

		public void Update()
		{
			if(m_motionSoundScript != null)
			{
				m_motionSoundScript.UpdateSoundPlaySpeed(1f);
			}
		}
	}
}
