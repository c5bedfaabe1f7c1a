/*
 * Tracks stored rest time in seconds. It stays frozen until the RestTime setter gives it a value,
 * after which Update adds unscaled frame time until the 43200-second cap is reached.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.SocialPlatform;

namespace Assets.Script
{
    public class RestManager
    {
        //서버에서 정한 최대 12시간으로
        private const int m_restMaximumSec = 43200;

        private float m_restTimeSec;      //(float)총 충전된 시간
        private bool m_timeFlowStart;   //서버에서 시간설정정보가 들어 왔을 때 '시간증가시작'신호
        
        public int RestTime
        {
            get
            {
                return (int) m_restTimeSec;
            }
            // Also schedules a local push for the seconds left until full, so storing 40000 gives
            // 3200. The value itself is not clamped.
            set
            {
                m_restTimeSec = value;
                m_timeFlowStart = true;
                LocalPushManager.Instance.AddLocalPushRestExp(m_restMaximumSec - ((int)m_restTimeSec));
            }
        }
        public int RestMaximumSec
        {
            get { return m_restMaximumSec; }
        }
        public float GetRestPercent
        {
            // A fraction, not a percent: 21600 seconds gives 0.5.
            get { return m_restTimeSec / m_restMaximumSec; }
        }
        public bool RestTimeFull
        {
            get { return (RestTime >= m_restMaximumSec); }
        }

        public void Update()
        {
            if (!m_timeFlowStart)
                return;

            // The cap is only checked before each step, so one frame can take the time slightly
            // past 43200.
            if (m_restTimeSec >= m_restMaximumSec)
                return;

            //서버에서 로드 된 보상시간 후 부터는 증가한다. (단위 : 초)
            float deltaTime = Engine.Engine.Instance.UnscaledDeltaTime;

            m_restTimeSec += deltaTime;
        }
    }
}
