using System;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// Counts time towards the timer skill of an AI. Once m_interval has passed the skill is due
    /// until it is used; with m_loop the count then starts again, otherwise it is used only once.
    /// </summary>
    public class TimerSkillManager
    {
        private readonly TimerSkillInfo m_timerSkillInfo;
        private float m_elapsedTime;
        private bool m_used;

        public TimerSkillManager(TimerSkillInfo timerSkillInfo)
        {
            m_timerSkillInfo = timerSkillInfo;
            m_elapsedTime = 0f;
            m_used = false;
        }

        public bool HasToUseTimerSkill
        {
            get
            {
                if (m_timerSkillInfo == null || m_used)
                {
                    return false;
                }
                return m_elapsedTime >= m_timerSkillInfo.m_interval;
            }
        }

        public void Process(float elapsedTime)
        {
            if (m_timerSkillInfo == null || m_used)
            {
                return;
            }
            m_elapsedTime += elapsedTime;
        }

        /// <summary>
        /// Returns the skill index to use, or -1 when no timer skill is due.
        /// </summary>
        public int UseTimerSkill()
        {
            if (!HasToUseTimerSkill)
            {
                return -1;
            }

            m_elapsedTime = 0f;
            if (!m_timerSkillInfo.m_loop)
            {
                m_used = true;
            }
            return m_timerSkillInfo.m_skillIndex;
        }
    }
}
