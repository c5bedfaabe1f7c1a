/*
 * Holds six per-monster values (arrival flag, maintain time, skill flag and count, animation count
 * and name) set through the constructor.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    public class MonsterInfo
    {
        public bool m_isArrivedCheck;
        public float m_maintainTime;
        public bool m_useSkillFlag;
        public int m_skillCount;
        public int m_animationCount;
        public string m_animationName;

        /// <summary>
        /// Copies each argument into the field of the matching name, with no checks.
        /// </summary>
        public MonsterInfo(bool isArrivedCheck, float maintainTime, bool useSkillFlag, int skillCount, int animationCount, string animationName)
        {
            m_isArrivedCheck = isArrivedCheck;
            m_maintainTime = maintainTime;
            m_useSkillFlag = useSkillFlag;
            m_skillCount = skillCount;
            m_animationCount = animationCount;
            m_animationName = animationName;
        }
    }
}
