/*
 * Steps through the stages of a StageManagerScript one at a time: the constructor activates stage
 * 0, and Update deactivates a cleared stage and activates the next. After the last stage it forces
 * the global stage clear when ClearWhenAllMonsterDead is set. Once that clear has happened, Update
 * returns at once.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace Assets.Script.Logic.Stage
{
	public class StageManager
	{
		private readonly StageManagerScript m_script;

		private int m_currentStageIndex;

		public StageManager (StageManagerScript script)
		{
			m_script = script;
			m_currentStageIndex = 0;
			ActivateNextStage();
		}

		void ActivateNextStage()
		{
			Stage stage = m_script.GetStage(m_currentStageIndex);
			if(stage != null)
				stage.Activate = true;
		}

		public void Update()
		{
			if ( Engine.Engine.Instance.StageClearScript.IsCleared)
				return;

			Stage stage = CurrentStage;
			if (stage != null && stage.IsCleared){
				stage.Activate = false;

				m_currentStageIndex++;

				if (m_currentStageIndex < m_script.StageCount)
					ActivateNextStage();
				else if (m_script.ClearWhenAllMonsterDead)
					Engine.Engine.Instance.StageClearScript.ForceStageClear();
			}
		}

		Stage CurrentStage {
			get {
				if (m_currentStageIndex >= m_script.StageCount)
					return null;

				return m_script.GetStage(m_currentStageIndex);
			}
		}

	}
}
