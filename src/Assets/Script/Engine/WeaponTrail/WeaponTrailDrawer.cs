/*
 * Turns Emit on and off across a list of WeaponTrailEmitters inside a timed window. SetTarget
 * takes start and end in frames and converts them to seconds at 30 per second. Update accumulates
 * delta time and starts emission once the start is reached and ends it after the end. A new window
 * that starts at frame 0 while a linkNext window is still emitting carries on without a restart.
 * m_isStarted makes StartTrail and EndTrail act only on a state change.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
	public class WeaponTrailDrawer : IWeaponTrailDrawer
	{
        float m_elapsedTime = 0;
        bool m_enable = false;
        private float m_startTime = 0;
        private float m_endTime = 0;
        private bool m_isStarted;
        private bool m_linkNext;

		private readonly List<WeaponTrailEmitter> m_trailEmitters;

		public WeaponTrailDrawer(List<WeaponTrailEmitter> trailEmitters) 
		{
			m_trailEmitters = trailEmitters;
		}


        public void Disable()
        {
			EndTrail();
			// The list is the caller's own instance held by reference, so this empties it for them
			// too.
			m_trailEmitters.Clear();
        }

		public void Update(float deltaTime)
		{
			if (TrailScriptIsEmpty())
			{
				return;
			}

			if(!m_enable) {
				return;
			}

			m_elapsedTime += deltaTime;
            // Both checks can fire in one call. If elapsed time is already past the end, emission
            // is turned on and then off.
            if (m_elapsedTime >= m_startTime)
			{
				StartTrail();
			}

			if (m_elapsedTime > m_endTime)
			{
				EndTrail();
			}
		}

        /// <summary>
        /// Converts frame counts to seconds, so frame 6 becomes 0.2 s.
        /// </summary>
        private const float FramePerSec = 1f/30f; 
        public void Start()
        {
            // Reset disarms the window, so Update returns early and the emitters started here stay
            // on until something ends them.
            Reset();

			StartTrail();
        }

        public void Start(float trailStartTime, float trailEndTime, bool linkNext)
        {
            SetTarget(true, trailStartTime, trailEndTime, linkNext);
        }

        public void TryReset()
        {
            if (!m_linkNext)
            {
                SetTarget(false, 0, 10000f, false);
            }
        }

        public void Reset()
        {
			SetTarget(false, 0, 10000f, true);
        }

        private void SetTarget(bool enable, float trailStartTime, float trailEndTime, bool linkNext)
        {
	        // This must be read before the fields below change, because it depends on the previous
	        // window's m_linkNext and m_isStarted.
	        bool canLinkNext = CanLinkNext(enable, trailStartTime);

	        m_enable = enable;

			m_elapsedTime = 0;

			m_startTime = trailStartTime * FramePerSec;
			m_endTime = trailEndTime * FramePerSec;

			m_linkNext = linkNext;

			if (canLinkNext)
			{
				return;
			}

			if (TrailScriptIsEmpty())
			{
				m_isStarted = false;
				return;	
			}

			// Emission is ended first so that an immediate start turns the emitters off and back
			// on.
			EndTrail();

			// A start time of 0 begins emission now instead of waiting for the next Update.
			if (CanStartImmidiate(m_enable))
			{
				StartTrail();
			}
        }

        private bool CanLinkNext(bool enable, float trailStartTime)
        {
            return enable && trailStartTime == 0 && m_isStarted && m_linkNext;
        }

        private bool CanStartImmidiate(bool enable)
        {
            return enable && m_startTime == 0;
        }

        public bool IsStarted {
            get { return m_isStarted; }
        }

        public void OverrideMaterial(Material maaterial)
	    {
            foreach (WeaponTrailEmitter trailEmitter in m_trailEmitters)
            {
                trailEmitter.OverrideMaterial(maaterial);
            }
	    }

		public void RestoreMaterial()
		{
            foreach (WeaponTrailEmitter trailEmitter in m_trailEmitters)
            {
                trailEmitter.RestoreMaterial();
            }
		}

        public void Hide(bool isHide) {
            foreach (WeaponTrailEmitter trailEmitter in m_trailEmitters) {
                trailEmitter.Hide(isHide);
            }
        }

		private void EndTrail()
		{
			if (!m_isStarted)
            {
                return;
            }

            m_isStarted = false;
            foreach (WeaponTrailEmitter trailEmitter in m_trailEmitters)
            {
                trailEmitter.Emit = false;
            }
		}

		private bool TrailScriptIsEmpty()
		{
			return m_trailEmitters.Count == 0;
		}


		private void StartTrail()
		{
			if (m_isStarted)
            {
                return;
            }

            m_isStarted = true;
            foreach (WeaponTrailEmitter trailEmitter in m_trailEmitters)
            {
                trailEmitter.Emit = true;
            }
		}
	}
}
