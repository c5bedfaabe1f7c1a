/*
 * Tracks a battle gauge value for a creature and maps it to an AIBattleGaugeInfo entry. The gauge
 * rises over time and on knockdown, falls on successful hits, and is never clamped. Process
 * advances it and, when the matching entry changes, re-initialises the creature's AI with that
 * entry's CombatAIType. BattleGaugeSetting and AIBattleGaugeInfo are serializable data holding the
 * rates and the per-band settings.
 */
using System;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine.AI
{
    public class BattleGaugeManager
    {
        private readonly CreatureScript m_creature;
        private readonly BattleGaugeSetting m_battleGaugeSetting;
        private int m_battleGaugeInfoIndex;
        private float m_battleGauge;

        public BattleGaugeManager(CreatureScript creature, BattleGaugeSetting battleGaugeSetting)
        {
            m_creature = creature;
            m_battleGaugeSetting = battleGaugeSetting;
            // -1 selects DefaultInfo.
            m_battleGaugeInfoIndex = -1;
            m_battleGauge = 0f;
            // Sorts the setting's own array in place, descending by UpToBattleGauge, which the
            // early break in GetBattleGaugeInfo relies on. Both the setting and its array must be
            // non-null.
            System.Array.Sort(
                battleGaugeSetting.InfoByBattleGauge,
                (level1, level2) => level2.UpToBattleGauge.CompareTo(level1.UpToBattleGauge));
        }

        public AIBattleGaugeInfo CurrentAIBattleGaugeInfo
        {
            get
            {
                if (m_battleGaugeInfoIndex == -1)
                {
                    return m_battleGaugeSetting.DefaultInfo;
                }
                return m_battleGaugeSetting.InfoByBattleGauge[m_battleGaugeInfoIndex];
            }
        }

        public void Process(float elapsedTime)
        {
            m_battleGauge += m_battleGaugeSetting.IncreaseValuePerSecond * elapsedTime;
            int index = GetBattleGaugeInfo();

            // On the first Process, a gauge near 0 falls under every threshold in the inspector
            // range, so the lowest entry is chosen and the AI is re-initialised at once, unless
            // the array is empty.
            if (index != m_battleGaugeInfoIndex)
            {
                m_battleGaugeInfoIndex = index;

                // Runs only on an index change, so each band transition re-initialises the AI
                // once.
                m_creature.InitAI(CurrentAIBattleGaugeInfo.CombatAIType);

                if (Engine.Instance.IsDebugMode)
                {
                    string message = string.Format("BattleGauge {0}구간", CurrentAIBattleGaugeInfo.UpToBattleGauge);
                    m_creature.CreateSpeechBubble(message, 5f, false, false);
                }
            }
        }

        /// <summary>
        /// Returns the index of the smallest threshold still at or above the gauge. With thresholds
        /// 100, 60, 30 and a gauge of 45, indexes 0 and 1 match and 30 breaks the loop, giving 1. A
        /// gauge above 100 gives -1, the default.
        /// </summary>
        private int GetBattleGaugeInfo()
        {
            int cachedAIBattleGaugeInfoIndex = -1;

            for (int i = 0; i < m_battleGaugeSetting.InfoByBattleGauge.Length; i++)
            {
                AIBattleGaugeInfo info = m_battleGaugeSetting.InfoByBattleGauge[i];
                if (m_battleGauge <= info.UpToBattleGauge)
                {
                    cachedAIBattleGaugeInfoIndex = i;
                }
                else
                {
                    break;
                }
            }

            return cachedAIBattleGaugeInfoIndex;
        }

        public void OnHit()
        {
            // Can push the gauge below zero; the new band takes effect only at the next Process.
            m_battleGauge -= m_battleGaugeSetting.DecreaseValueOnHitSuccess;

            if (Engine.Instance.IsDebugMode)
            {
                string message = string.Format("공격성공:BattleGauge {0}감소", m_battleGaugeSetting.DecreaseValueOnHitSuccess);
                m_creature.CreateSpeechBubble(message, 5f, false, false);
            }
        }

        public void OnKnockdown()
        {
            m_battleGauge += m_battleGaugeSetting.IncreaseValueWhenKnockdown;

            if (Engine.Instance.IsDebugMode)
            {
                string message = string.Format("넉다운:BattleGauge {0}증가", m_battleGaugeSetting.IncreaseValueWhenKnockdown);
                m_creature.CreateSpeechBubble(message, 5f, false, false);
            }
        }
    }

    [Serializable]
    public class BattleGaugeSetting
    {
        public float IncreaseValuePerSecond;
        public float IncreaseValueWhenKnockdown;
        public float DecreaseValueOnHitSuccess;
        public AIBattleGaugeInfo DefaultInfo;
        public AIBattleGaugeInfo[] InfoByBattleGauge;
    }

    [Serializable]
    public class AIBattleGaugeInfo
    {
        [HideInInspector]
        public string Name;
        /// <summary>
        /// Range attributes limit only the values edited in the Unity inspector.
        /// </summary>
        [Range(1.0f, 100f)]
        public float UpToBattleGauge;
        /// <summary>
        /// AIManager multiplies the HP level's attack interval by this value when the gauge is in
        /// use, so values below 1 shorten the interval.
        /// </summary>
        [Range(0f, 1f)]
        public float AttackIntervalRate;
        public MoveType MoveType;
        public NormalCombatAIType CombatAIType;
    }
}
