/*
 * Keeps the creatures an AI follows and picks which one currently counts as its master. Null
 * creatures are dropped when the list is built, and ActiveMaster rechecks each entry because a
 * creature can die or be destroyed later.
 */
using System.Collections.Generic;

namespace Assets.Script.Engine.AI
{
    public class AIMasterScript
    {
        private readonly List<CreatureScript> m_masters = new List<CreatureScript>();

        public AIMasterScript(CreatureScript master)
        {
            if (Util.IsNull(master))
                return;

            m_masters.Add(master);
        }

        public AIMasterScript(List<CreatureScript> masters)
        {
            // A null element is skipped; the return only leaves the lambda for that item.
            masters.ForEach(it =>
            {
                if (Util.IsNull(it))
                    return;

                m_masters.Add(it);
            });
        }

        /// <summary>
        /// Later entries win. Returns the last living, activated master, else the last living one,
        /// else null. With A alive and active and B alive and inactive it returns A; with both
        /// inactive it returns B.
        /// </summary>
        public CreatureScript ActiveMaster()
        {
            CreatureScript r = null;
            CreatureScript lastMaster = null;

            for (int i = 0; i < m_masters.Count; ++i)
            {
                if (Util.IsNull(m_masters[i]))
                    continue;

                if (m_masters[i].IsDead)
                    continue;

                lastMaster = m_masters[i];

                if (!m_masters[i].Activate)
                    continue;

                r = m_masters[i];
            }

            return r != null ? r : lastMaster;
        }
    }
}
