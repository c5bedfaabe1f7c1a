/*
 * Runs one delayed skill-button interaction. setData stores a target, an interaction type, a delay
 * and a callback. Update then counts the delay down each frame and calls the callback when the
 * delay reaches zero or below.
 */
using UnityEngine;
using System;

public class CombatHUDInteractionController : MonoBehaviour {
	
		GameObject m_interationTarget;
		SkillButtonInteractionType m_interactionType;
		float m_interationTime;
		Action<SkillButtonInteractionType,GameObject> m_returnFunction;

		public void setData(GameObject target, SkillButtonInteractionType interactionType, float delayTime, Action<SkillButtonInteractionType,GameObject> function){
		
				m_interationTarget = target;
				m_interactionType = interactionType;
				m_interationTime = delayTime;

				m_returnFunction = function;
		}

		void Update(){
				// A delay of exactly zero means idle. Resetting it to zero after the callback
				// stops the callback from firing again on later frames.
				if (m_interationTime == 0)
						return;

				m_interationTime -= Time.deltaTime;

				if (m_interationTime <= 0f) {
						if (m_returnFunction == null)
								return;
						m_returnFunction (m_interactionType, m_interationTarget);
						m_interationTime = 0f;
				}
		}
}
