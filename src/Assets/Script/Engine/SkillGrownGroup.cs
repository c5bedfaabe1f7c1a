/*
 * Holds the skill tree nodes of one option group, in the order Add received them, and acts on all
 * of them at once: it applies their options, clears or forces their mastered flags and sorts them
 * by tab. The force methods differ in how they pick nodes: by lock level, by a set of ids, or one
 * at a time by prerequisite.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    /// <summary>
    /// The skill tree nodes of one option group of a class, in table order.
    /// </summary>
    public class SkillGrownGroup : IGrownGroup
    {
        private readonly OptionGroup m_optionGroup;
        private readonly List<SkillGrown> m_growns = new List<SkillGrown>();

        public SkillGrownGroup(OptionGroup optionGroup)
        {
            m_optionGroup = optionGroup;
        }

        public void Add(SkillGrown grown)
        {
            m_growns.Add(grown);
        }

        public int GrownCount { get { return m_growns.Count; } }

        public IGrown GetGrown(int index)
        {
            return m_growns[index];
        }

        public bool Mastered
        {
            // An empty group counts as mastered, because TrueForAll is true for an empty list.
            get { return m_growns.TrueForAll(grown => grown.Mastered); }
        }

        public OptionGroup OptionGroup { get { return m_optionGroup; } }

        public void ApplyOptionToPlayer()
        {
            foreach (SkillGrown grown in m_growns)
            {
                grown.ApplyOption();
            }
        }

        public void ResetMastered()
        {
            foreach (SkillGrown grown in m_growns)
            {
                grown.SetMastered(false);
            }
        }

        /// <summary>
        /// Masters every node whose lock opens at or below level; a node without a lock row
        /// has no level to wait for.
        /// </summary>
        public void ForceMaster(int level = Int32.MaxValue)
        {
            // The default of Int32.MaxValue passes every lock level, so a call with no argument
            // masters the whole group; nodes are only set here, never cleared.
            foreach (SkillGrown grown in m_growns)
            {
                SkillGrownLockTable.LockInfo lockInfo = SkillGrownLockTable.Get(grown.Info.LockID);
                if (lockInfo == null || lockInfo.RequireLevel <= level)
                {
                    grown.SetMastered(true);
                }
            }
        }

        public void ForceMaster(HashSet<int> masterSkillIDs)
        {
            foreach (SkillGrown grown in m_growns)
            {
                // Matches on the raw int of the node's id, so the set holds table ids as plain
                // ints.
                if (masterSkillIDs.Contains(grown.Info.ID.RawValue))
                {
                    grown.SetMastered(true);
                }
            }
        }

        public void ExtractGrownByTab(Dictionary<int, List<IGrown>> grownsByTabList)
        {
            foreach (SkillGrown grown in m_growns)
            {
                List<IGrown> growns;
                // A list is created for a tab the first time it appears and appended to after
                // that, so the caller's dictionary can gather several groups; calling this twice
                // for the same group adds its nodes twice.
                if (!grownsByTabList.TryGetValue(grown.TabIndex, out growns))
                {
                    growns = new List<IGrown>();
                    grownsByTabList.Add(grown.TabIndex, growns);
                }
                growns.Add(grown);
            }
        }

        public List<IGrown> GetGrownByTab(int tabIndex)
        {
            // Returns a new list in table order; a tab with no nodes gives an empty list.
            return m_growns.FindAll(grown => grown.TabIndex == tabIndex).ConvertAll(grown => (IGrown)grown);
        }

        /// <summary>
        /// Masters the first node, in table order, that is not mastered yet and whose required
        /// nodes are.
        /// </summary>
        public void ForceMasterNext()
        {
            foreach (SkillGrown grown in m_growns)
            {
                // One call masters at most one node, so repeated calls walk the tree in table
                // order; once no node qualifies, a call does nothing.
                if (!grown.Mastered && grown.IsMasteredRequireGrown)
                {
                    grown.SetMastered(true);
                    return;
                }
            }
        }
    }
}
