/*
 * Tracks per-skill cooldowns for a monster. Awake indexes the configured entries from m_items by
 * skill index, and StartCooling starts or restarts a countdown for a skill. Update counts every
 * running countdown down and drops it at zero, and IsAvailable is true only while a skill has no
 * running countdown. A skill marked as shared restarts the countdowns of every configured skill in
 * its group.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script.Logic
{
    [Serializable]
    public class MonsterSkillCooltime
    {
        public int m_skillIndex;
        public float m_cooltime;
        public bool m_shareCooltime;
        [When("m_shareCooltime", true)]
        public ShareGroup m_shareGroup = ShareGroup.None;
    }

    public class MonsterSkillCooltimeManager : MonoBehaviour 
    {
        public MonsterSkillCooltime[] m_items;
        /// <summary>
        /// Filled once in Awake; StartCooling ignores skill indices that are missing from it.
        /// </summary>
        private Dictionary<int, MonsterSkillCooltime> m_cooltimeInfos;
        /// <summary>
        /// Remaining seconds for each cooling skill; a key is present only while that skill is on
        /// cooldown.
        /// </summary>
        private readonly Dictionary<int, float> m_coolingProcesses = new Dictionary<int, float>();

        void Awake()
        {
            m_cooltimeInfos = new Dictionary<int, MonsterSkillCooltime>();
            foreach(MonsterSkillCooltime cooltime in m_items)
            {
                // Add throws on a repeated m_skillIndex, so each index may appear only once in
                // m_items.
                m_cooltimeInfos.Add(cooltime.m_skillIndex, cooltime);
            }
        }

        public bool IsAvailable(int skillIndex)
        {
            return !m_coolingProcesses.ContainsKey(skillIndex);
        }

        public void StartCooling(int skillIndex)
        {
            if (skillIndex == -1)
                return;

            // An unknown index starts no countdown, so IsAvailable keeps returning true for it.
            if (m_cooltimeInfos.ContainsKey(skillIndex))
            {
                if(!m_cooltimeInfos[skillIndex].m_shareCooltime)//공유누적이 아닌 경우
                {
                    RemoveAddCoolingProcess(skillIndex);
                }
                else//공유 누적인 경우
                {
                    // Every configured skill whose group equals the started skill's group is
                    // restarted, whatever its own m_shareCooltime flag is, and the started skill
                    // matches itself.
                    foreach(var pair in m_cooltimeInfos)
                    {
                        if(pair.Value.m_shareGroup==m_cooltimeInfos[skillIndex].m_shareGroup 
                            && m_cooltimeInfos[skillIndex].m_shareCooltime)
                        {
                            RemoveAddCoolingProcess(pair.Value.m_skillIndex);
                        }
                    }
                }
            }
        }
        private void RemoveAddCoolingProcess(int skillIndex)
        {
            // Removing first turns a second start into a restart at the full cooltime; for
            // example, 1.2 s left of 3 s becomes 3 s again. Add alone would throw on the existing
            // key.
            m_coolingProcesses.Remove(skillIndex);
            m_coolingProcesses.Add(skillIndex, m_cooltimeInfos[skillIndex].m_cooltime);
        }

        void Update()
        {
            // The keys are copied because writing to or removing from the dictionary while
            // enumerating it throws.
            var keys = new List<int>(m_coolingProcesses.Keys);
            foreach(int coolingProcess in keys)
            {
                m_coolingProcesses[coolingProcess] -= Engine.Engine.Instance.FixedDeltaTime;
                if(m_coolingProcesses[coolingProcess] <= 0)
                {
                    m_coolingProcesses.Remove(coolingProcess);
                }
            }
        }
    }
}
