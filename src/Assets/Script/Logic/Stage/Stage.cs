/*
 * Runs one stage as an ordered chain of sub-stages read from its StageScript. Entering the trigger
 * starts the music, raises the barriers and activates sub-stage 0. Each Update then moves
 * activation to the next sub-stage once the current one is cleared. When the script reports the
 * whole stage cleared, the barriers drop and IsCleared latches true, after which Update does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;

namespace Assets.Script.Logic.Stage
{
	public class Stage
	{
		private readonly StageScript m_script;

		private int m_currentSubStageIndex;

		public Stage (StageScript script)
		{
			m_script = script;
		}

		public bool Activate {
			get {
				return m_script.Activate;
			}
			set{
				m_script.Activate = value;
			}
		}

		public void OnPlayerEnterTrigger()
		{
			m_script.PlayBGM();
			// Resets progress so that a re-entry starts again from the first sub-stage.
			m_currentSubStageIndex = 0;
			m_script.ActivateBarriers (true);
			if(m_script.SubStageCount > 0){
				SubStage subStage = m_script.GetSubStage (0);
				subStage.Activate = true;
			}
		}

		public bool IsCleared
		{
			get; private set;
		}

		public void Update(){
			if ( IsCleared)
				return;

			if ( CheckStageCleared() ){
				m_script.ActivateBarriers(false);
				IsCleared = true;
				m_script.Cleared();
			}else{
				SubStage subStage = CurrentSubStage;
				if (subStage != null && subStage.IsCleared){
					subStage.Activate = false;
					// Stepping past the last sub-stage makes CurrentSubStage null, so progression
					// stops and only the script's clear check remains.
					m_currentSubStageIndex++;

					if (CurrentSubStage != null)
						CurrentSubStage.Activate = true;
				}
			}
		}

		SubStage CurrentSubStage {
			get {
				if (m_currentSubStageIndex >= m_script.SubStageCount)
					return null;

				return m_script.GetSubStage(m_currentSubStageIndex);
			}
		}


		bool CheckStageCleared()
		{
			return m_script.IsCleared();
		}

		/// <summary>
		/// Searches sub-stages from the last to the first and stops once creatures holds at least
		/// maxCount entries; the same list is passed down and filled in place.
		/// </summary>
		public void FindMonsters(ref IList<CreatureScript> creatures, System.Predicate<CreatureScript> predicate, int maxCount)
		{
			for (int i = m_script.SubStageCount - 1; i >= 0; i--) {
				SubStage subStage = m_script.GetSubStage(i);
				if(subStage != null){
					subStage.FindMonsters(ref creatures, predicate, maxCount);
					if(maxCount <= creatures.Count)
						break;
				}
			}
		}
	}
}
