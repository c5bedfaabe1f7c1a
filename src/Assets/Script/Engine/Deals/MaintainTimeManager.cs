/*
 * Tracks a melee deal's lifetime each fixed step; callers destroy the deal when FixedUpdate
 * returns false.
 */
namespace Assets.Script.Engine.Deals
{
    public class MaintainTimeManager
    {
        private float m_maintainTime;
        private readonly int m_animationID;
        private readonly bool m_keepMaintainTime;
        private readonly bool m_maintainAlways;

        public MaintainTimeManager(float maintainTime, int animationID, bool keepMaintainTime)
        {
            this.m_maintainTime = maintainTime;
            this.m_animationID = animationID;
            this.m_keepMaintainTime = keepMaintainTime;

            if (maintainTime <= 0f)
                this.m_maintainAlways = true;
        }

        /// <summary>
        /// Without keepMaintainTime, the deal ends as soon as the attacker's animation changes, and
        /// a maintain time of zero or less lasts for the whole animation. Otherwise the countdown
        /// returns true while the remaining time is zero or more before subtracting. With 0.05 and
        /// steps of 0.02, it returns true three times and false on the fourth.
        /// </summary>
        public bool FixedUpdate(int animationID)
        {
            if (!m_keepMaintainTime)
            {
                if (m_animationID != animationID)
                    return false;

                if (m_maintainAlways)
                    return true;
            }

            if (m_maintainTime < 0f)
                return false;

            m_maintainTime -= Engine.Instance.FixedDeltaTime;
            return true;
        }
    }
}
