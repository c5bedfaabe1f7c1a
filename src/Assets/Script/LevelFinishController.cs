using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

namespace Assets.Script {
	/// <summary>
	/// 스테이지 종료 처리를 담당한다.
	/// </summary>
	public class LevelFinishController {
		/// <summary>
		/// 스테이지 전환 대기 시간
		/// </summary>
		private const float LevelChangeTime = 5.0f;

		/// <summary>
		/// LeftTime의 결과값
		/// </summary>
		public int LeftTime { get { return Mathf.CeilToInt(m_levelChangeTime); } }

		/// <summary>
		/// 스테이지 종료 지시가 왔는지.
		/// </summary>
		private bool m_completed;

		/// <summary>
		/// 잔여 시간을 안내했나?
		/// </summary>
		private int m_prevLeftTime;

		/// <summary>
		/// 잔여 시간 표시 허가.
		/// </summary>
		private bool m_showLeftTime;

		/// <summary>
		/// 스테이지 전환 잔여 시간
		/// </summary>
		private float m_levelChangeTime = LevelChangeTime;

		/// <summary>
		/// 스테이지 완수를 지시한다.
		/// </summary>
		public void CompleteLevel(bool showLeftTime)
		{
			// Only flags the countdown to start; Update does nothing until this is called, and
			// calling it again after the timer ran out has no further effect.
			m_showLeftTime = showLeftTime;
			m_completed = true;
		}

		public bool IsLevelOver()
		{
			return m_levelChangeTime <= 0.0f;
		}

		public void Update()
		{
			if (!m_completed)
				return;

			if (IsLevelOver())
				return;

			// Counts down from 5 seconds; the value may go below zero on the last frame, which
			// IsLevelOver treats as finished.
			m_levelChangeTime -= Engine.Engine.Instance.DeltaTime;

			ShowLeftTimeNotice();
		}

		private void ShowLeftTimeNotice()
		{
			if (!m_showLeftTime)
				return;

			int leftTime = LeftTime;
			// CeilToInt keeps 5.0 to 0.01 seconds in the range 5 to 1, so 0 only appears once time
			// has run out and no "0" notice is shown.
			if (leftTime == 0)	//없다.
				return;
			
			// A notice goes out only when the whole second changes, e.g. 4.99 and 4.01 both show 5
			// once, then 3.99 shows 4.
			if (leftTime != m_prevLeftTime)
			{
				string noticeMessage = leftTime + UIStringDatas.GetStringData(UIStringDatas.StringData.DepartThisStage);
				Engine.Engine.Instance.CreateNotice(true, noticeMessage);
				m_prevLeftTime = leftTime;
			}
		}
	}
}
