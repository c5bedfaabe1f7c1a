/*
 * Holds serializable, inspector-authored AI settings: an AIInfo per ID with a default level plus
 * HP-tiered levels, each level listing weighted skills and an optional buff. AIInfoScript indexes
 * the authored array by ID for lookup. Fields tagged When or ExceptWhen are paired with the toggle
 * or value field they name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    [Serializable]
    public class SkillCoolTime
    {
        public int m_skillIndex;
        public float m_coolTime;
    }

    [Serializable]
    public class AIInfo
    {
        [HideInInspector]
        public string Name;
        public int ID;
        public string Description;
        public MoveType m_moveType;
        public AISkillPriority m_skillPriority;

        public AILevelByHpInfo m_defaultLevelByHp;
        public AILevelByHpInfo[] m_levelByHP;

        public bool m_useBattleGauge;
        [When("m_useBattleGauge", true)]
        public BattleGaugeSetting m_battleGaugeSetting;

        public bool m_useKnockdownSkill;
        [When("m_useKnockdownSkill", true)]
        public int m_knockdownSkillIndex;
        [When("m_useKnockdownSkill", true)]
        public int m_knockdownSkillPercent;

        public bool m_useTimerSkill;
        [When("m_useTimerSkill", true)]
        public TimerSkillInfo m_timerSkillInfo;

        public RaidBossAttackTargetMethod m_raidBossAttackTargetMethod;
    }

    [Serializable]
    public class TimerSkillInfo
    {
        public bool m_loop;
        public int m_skillIndex;
        public float m_interval;
    }

    public class AIInfoScript : MonoBehaviour
    {
        public AIInfo[] m_aiInfos;
        private readonly Dictionary<int, AIInfo> m_dictionary = new Dictionary<int, AIInfo>();

        /// <summary>
        /// Must run before Get. It clears first so repeated calls rebuild the index, and on a
        /// duplicate ID the first entry wins.
        /// </summary>
        public void Init()
        {
            m_dictionary.Clear();
            foreach (var info in m_aiInfos)
            {
                if (m_dictionary.ContainsKey(info.ID))
                {
                    continue;
                }

                m_dictionary.Add(info.ID, info);
            }
        }

        /// <summary>
        /// Returns null for an unknown ID, including before Init has run.
        /// </summary>
        public AIInfo Get(int id)
        {
            AIInfo result = null;
            bool found = m_dictionary.TryGetValue(id, out result);
            if (found)
            {
                return result;
            }

            return null;
        }
    }

    [Serializable]
    public class AILevelByHpInfo
    {
        [HideInInspector]
        public string Name;
        /// <summary>
        /// HP percentage for this tier, limited to 1–100 in the inspector.
        /// </summary>
        [Range(1, 100)]
        public int m_upToPercentOfHP;
        public float m_aiAttackInterval;

        public bool m_useTheSkill;
        [When("m_useTheSkill", true)]
        public int m_theSkillIndex;

        /// <summary>
        /// Defaults to -1; the buff fields below are tagged against that value.
        /// </summary>
        public int m_buffTypeID = -1;
        [ExceptWhen("m_buffTypeID", -1)]
        public int m_buffLevelPerTT = 10000;
        [ExceptWhen("m_buffTypeID", -1)]
        public int m_buffProbabilityPerTT;
        [ExceptWhen("m_buffTypeID", -1)]
        public BuffTarget m_buffTarget;
        [ExceptWhenBuffTargetMask("m_buffTypeID", -1)]
        public BuffTargetMask m_buffTargetMask = BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster | BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster;
        [ExceptWhen("m_buffTypeID", -1)]
        public float m_buffRange;

        /// <summary>
        /// AIHelper filters and rolls these when choosing a skill.
        /// </summary>
        public AISkillInfo[] m_aiSkillInfo;
    }

    [Serializable]
    public class AISkillInfo
    {
        /// <summary>
        /// A weight on a cumulative 0–99 roll. At 0 the skill is never chosen, and if the weights
        /// total under 100 some rolls fall back to a uniform pick.
        /// </summary>
        [Range(0, 100)]
        public int Percent;
        /// <summary>
        /// -1 selects the creature's basic attack instead of a skill.
        /// </summary>
        public int SkillIndex;

        /// <summary>
        /// When set, AIHelper waits CoolTime (at least 0.2) after this skill instead of the level's
        /// attack interval.
        /// </summary>
        public bool UseCoolTimeBelow;
        public float CoolTime;
    }
}
