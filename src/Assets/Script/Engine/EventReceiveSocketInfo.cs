/*
 * Serializable inspector records: HP-rate and win-gold thresholds that each point at receive
 * sockets with a hidden used flag, and SkillIndexMatch, which tests whether a creature is at a
 * given class's skill and, optionally, at a given hit.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine
{
    [Serializable]
    public class EventReceiveSocketByHp
    {
        /// <summary>
        /// The inspector limits the value to the 0 to 1 range.
        /// </summary>
        [Range(0, 1)] public float m_hpRate;

        public EventReceiveSocket[] m_receiveSockets;

        /// <summary>
        /// Hidden in the inspector but still a public, serializable field.
        /// </summary>
        [HideInInspector]
        public bool m_used;
    }

    [Serializable]
    public class EventReceiveSocketByWinGold
    {
        public int m_winGold;
        public EventReceiveSocket m_receiveSocket;

        [HideInInspector]
        public bool m_used;
    }

    [Serializable]
    public class SkillIndexMatch
    {
        public int ClassID;
        public int SkillIndex;

        public bool m_checkHitIndex = false;
        [When("m_checkHitIndex", true)]
        public int m_hitIndex = -1;

        /// <summary>
        /// Compares class and skill only; the hit index is checked by CheckMatches.
        /// </summary>
        public bool IsMatch(CreatureScript creature)
        {
            if (this.ClassID != creature.ClassID)
            {
                return false;
            }

            return SkillIndex == creature.CurrentSkillIndex;
        }

        /// <summary>
        /// Null or empty input returns false. The first entry whose class and skill match returns
        /// true, unless it requires a hit index that differs; in that case the scan continues. For
        /// example, an entry for class 3, skill 1, hit 2 rejects a creature at hit 0, and the scan
        /// moves to the next entry.
        /// </summary>
        public static bool CheckMatches(SkillIndexMatch[] matches, CreatureScript creature)
        {
            if(matches == null || matches.Length == 0)
            {
                return false;
            }

            for(int i= 0; i<matches.Length; ++i)
            {
                var match = matches[i];
                if (match.IsMatch(creature))
                {
                    if(match.m_checkHitIndex == false)
                    {
                        return true;
                    }
                    if(match.m_hitIndex == creature.CurrentHitIndex)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
