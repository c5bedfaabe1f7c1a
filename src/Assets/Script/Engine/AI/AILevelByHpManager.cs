/*
 * Picks which AI level entry applies to a creature from its current HP percentage. The constructor
 * sorts the entry array by m_upToPercentOfHP from highest to lowest, and GetAILevelInfo relies on
 * that order to stop early. Process is polled: it recomputes the whole-number HP percent, does
 * nothing when that is unchanged, and calls the creature's OnAILevelChanged only when the chosen
 * entry's threshold differs from the current one. Until the first change, CurrentAILevelInfo falls
 * back to the default entry.
 */
namespace Assets.Script.Engine.AI
{
    public class AILevelByHpManager
    {
        private readonly CreatureScript m_creature;
        private readonly AILevelByHpInfo m_defaultInfo;
        private readonly AILevelByHpInfo[] m_infoByHP;
        private AILevelByHpInfo m_currentAILevelInfo = null;

        /// <summary>
        /// -1 never equals a computed percent, so the first Process call always runs the lookup and
        /// always notifies the creature.
        /// </summary>
        private int m_lastHpPercent = -1;


        public AILevelByHpManager(CreatureScript creature, AILevelByHpInfo defaultInfo, AILevelByHpInfo[] infoByHP)
        {
            m_creature = creature;
            m_defaultInfo = defaultInfo;
            m_infoByHP = infoByHP;

            // 현재 hp % 값에 따른 구간으로 설정하기 위해
            if (m_infoByHP != null)
            {
                // Sorts the passed array in place, descending, so the array object handed in by
                // the caller is itself reordered.
                System.Array.Sort(
                    m_infoByHP, 
                    (level1, level2) => level2.m_upToPercentOfHP.CompareTo(level1.m_upToPercentOfHP));
            }
        }


        public AILevelByHpInfo CurrentAILevelInfo
        {
            get
            {
                if (m_currentAILevelInfo == null)
                {
                    return m_defaultInfo;
                }
                return m_currentAILevelInfo;
            }
        }


        public void Process()
        {
            // Rounds up, so any HP left within a percent counts as that percent, e.g. HpRate 0.423
            // gives 43 and 0.001 gives 1.
            int lastHpPercent = UnityEngine.Mathf.CeilToInt(m_creature.HpRate * 100f);

            if (m_lastHpPercent == lastHpPercent)
                return;

            m_lastHpPercent = lastHpPercent;

            AILevelByHpInfo levelInfo = GetAILevelInfo(m_defaultInfo, m_infoByHP);

            // Compares thresholds rather than instances, so a different entry with the same
            // m_upToPercentOfHP does not trigger OnAILevelChanged.
            if (m_currentAILevelInfo == null || m_currentAILevelInfo.m_upToPercentOfHP != levelInfo.m_upToPercentOfHP)
            {
                m_currentAILevelInfo = levelInfo;

                m_creature.OnAILevelChanged();

                if (Engine.Instance.IsDebugMode)
                {
                    string message = string.Format("AI:Hp{0}% 구간", levelInfo.m_upToPercentOfHP);
                    m_creature.CreateSpeechBubble(message, 5f, false, false);
                }
            }
        }

        public AILevelByHpInfo GetAILevelInfo(AILevelByHpInfo defaultInfo, AILevelByHpInfo[] infoByHP)
        {
            AILevelByHpInfo cachedNewAILevelInfo = defaultInfo;

            // 현재 hp % 를 구해서 해당 hp 구간의 AI 레벨 값을 return
            if (infoByHP == null || infoByHP.Length == 0)
            {
                return cachedNewAILevelInfo;
            }

            foreach (AILevelByHpInfo info in infoByHP)
            {
                // Reads m_lastHpPercent rather than a parameter, so the result reflects the value
                // Process stored last. With thresholds 100, 70, 30 and HP 50, entries 100 and 70
                // match and 30 breaks the loop, giving 70. HP above every threshold keeps the
                // default.
                if (m_lastHpPercent <= info.m_upToPercentOfHP)
                {
                    cachedNewAILevelInfo = info;
                }
                else
                {
                    break;
                }
            }

            return cachedNewAILevelInfo;
        }
    }


}
