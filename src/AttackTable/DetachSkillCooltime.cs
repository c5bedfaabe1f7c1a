using System;

namespace AttackTable
{
    /// <summary>
    /// One point of a detach hit's cooltime curve: held Time seconds, the skill cools for Cooltime.
    /// </summary>
    [Serializable]
    public class DetachSkillCooltime
    {
        public float Time;
        public float Cooltime;
    }
}
