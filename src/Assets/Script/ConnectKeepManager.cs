/*
 * Counts whole seconds of continuous running toward a 30-minute cap, and reports progress as a
 * fraction and whether the cap has been reached. Counting starts only after ConnectKeepKeepTime is
 * set, which also clears any partial second. Update must then run every frame, adding unscaled
 * frame time.
 */
using Assets.Script.Engine;

namespace Assets.Script
{
	public class ConnectKeepManager
	{
		private const int m_connectKeepMaximumSec = 30 * 60;		// 連続起動保障最大秒数
		private int m_connectKeepTime;						// 連続起動保障秒数
		private float m_flowTime;								// 1秒加算用のローカル秒数
		private bool m_timeFlowStart;							// カウント開始フラグ

		public ConnectKeepManager()
		{
		}

		public int ConnectKeepKeepTime
		{
			get
			{
				return m_connectKeepTime;
			}
			set
			{
				m_connectKeepTime = value;
				m_flowTime = 0.0f;										// 秒数保存
				m_timeFlowStart = true;									// 保存秒数で時間加算開始
			}
		}

		public float GetConnectTimePercent
		{
			get
			{
				return m_connectKeepTime / (float)m_connectKeepMaximumSec;
			}
		}

		public bool RewardPossible
		{
			get
			{
				return m_connectKeepTime >= m_connectKeepMaximumSec;
			}
		}

		public void Update()
		{
			// 時間経過カウント開始
			if ( !m_timeFlowStart )
				return;

			// 最大秒数以上は値加算を行わない
			if ( m_connectKeepTime >= m_connectKeepMaximumSec )
				return;

			// 秒数更新
			float dTime = Engine.Engine.Instance.UnscaledDeltaTime;
			m_flowTime += dTime;

			// 1秒経過で加算
			if ( m_flowTime >= 1.0f )
			{
				// With 2.3 s banked after a long frame, 2 is added and 0.3 stays in m_flowTime for
				// later frames.
				m_connectKeepTime += (int)m_flowTime;	// 小数点以下で加算
				m_flowTime -= (int)m_flowTime;			// 加算秒数分を除去(1秒以上落ちた場合は溜めるように変更)
			}
		}
	}
}
