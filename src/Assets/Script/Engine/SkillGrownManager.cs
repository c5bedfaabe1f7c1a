using System;
using System.Collections.Generic;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    /// <summary>
    /// The skill tree of the local player's class: the nodes of each option group, which are
    /// mastered, the SP spent on them, and the options they give through the creature's option
    /// manager. Apply also writes the mastered nodes into the player info, so the next creature
    /// built from it starts with them; ApplyAndNoSave leaves the player info alone (tutorial and
    /// cheat changes that must not outlive the scene).
    /// </summary>
    public class SkillGrownManager : IDisposable
    {
        private readonly CreatureScript m_creature;
        private readonly List<SkillGrownGroup> m_groups = new List<SkillGrownGroup>();
        private readonly Dictionary<SkillGrownID, SkillGrown> m_growns = new Dictionary<SkillGrownID, SkillGrown>();
        private int m_tabCount;

        public SkillGrownManager(CreatureScript creature, IOptionManager optionManager, CreatureInfo creatureInfo)
        {
            m_creature = creature;

            foreach (KeyValuePair<OptionGroup, SkillGrownTable.InfoGroup> pair in SkillGrownTable.FindGroups(new ClassID(creatureInfo.ClassID)))
            {
                SkillGrownGroup group = new SkillGrownGroup(pair.Key);
                foreach (KeyValuePair<int, List<SkillGrownTable.Info>> tab in pair.Value.TabInfos)
                {
                    m_tabCount = Math.Max(m_tabCount, tab.Key);
                    foreach (SkillGrownTable.Info info in tab.Value)
                    {
                        SkillGrown grown = new SkillGrown(info, tab.Key, this, optionManager);
                        group.Add(grown);
                        m_growns[info.ID] = grown;
                    }
                }
                m_groups.Add(group);
            }

            if (creatureInfo.MasteredSkillGrownIDs != null)
            {
                foreach (SkillGrownID id in creatureInfo.MasteredSkillGrownIDs)
                {
                    SkillGrown grown;
                    if (m_growns.TryGetValue(id, out grown))
                    {
                        grown.SetMastered(true);
                    }
                }
            }

            ApplyAndNoSave();
        }

        /// <summary>
        /// Null for a node the class does not have.
        /// </summary>
        public IGrown GetGrown(SkillGrownID id)
        {
            SkillGrown grown;
            m_growns.TryGetValue(id, out grown);
            return grown;
        }

        /// <summary>
        /// Null for an option group the class has no nodes in.
        /// </summary>
        public IGrownGroup GetGrownGroup(OptionGroup optionGroup)
        {
            return m_groups.Find(group => group.OptionGroup == optionGroup);
        }

        /// <summary>
        /// The nodes of every group by the tab they are shown on; tabs are counted from 1.
        /// </summary>
        public Dictionary<int, List<IGrown>> ExtractTabGrownGroups
        {
            get
            {
                Dictionary<int, List<IGrown>> grownsByTab = new Dictionary<int, List<IGrown>>();
                foreach (SkillGrownGroup group in m_groups)
                {
                    group.ExtractGrownByTab(grownsByTab);
                }
                return grownsByTab;
            }
        }

        /// <summary>
        /// SP spent in each tab; index 0 is tab 1.
        /// </summary>
        public int[] UsedSPCountByGroup()
        {
            int[] counts = new int[m_tabCount];
            foreach (SkillGrown grown in m_growns.Values)
            {
                if (grown.Mastered && grown.TabIndex >= 1)
                {
                    counts[grown.TabIndex - 1] += grown.Info.UseSP;
                }
            }
            return counts;
        }

        public int TotalUseSPCount
        {
            get
            {
                int count = 0;
                foreach (SkillGrown grown in m_growns.Values)
                {
                    if (grown.Mastered)
                    {
                        count += grown.Info.UseSP;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// SP spent and SP still to spend.
        /// </summary>
        public int TotalOwnedSPCount
        {
            get { return TotalUseSPCount + Engine.Instance.InventoryManager.CurrentSP; }
        }

        public SkillGrownID[] ExtractMasteredSkillGrownIDs()
        {
            List<SkillGrownID> ids = new List<SkillGrownID>();
            foreach (SkillGrown grown in m_growns.Values)
            {
                if (grown.Mastered)
                {
                    ids.Add(grown.Info.ID);
                }
            }
            return ids.ToArray();
        }

        public void Apply()
        {
            ApplyAndNoSave();

            CreatureInfo playerInfo = Engine.Instance.PlayerInfo;
            if (m_creature.IsMySelf && playerInfo != null && playerInfo.ClassID == m_creature.ClassID)
            {
                playerInfo.MasteredSkillGrownIDs = ExtractMasteredSkillGrownIDs();
            }
        }

        /// <summary>
        /// Brings the options in line with the mastered marks.
        /// </summary>
        public void ApplyAndNoSave()
        {
            foreach (SkillGrownGroup group in m_groups)
            {
                group.ApplyOptionToPlayer();
            }
        }

        public void ForceMaster(HashSet<int> masterSkillIDs)
        {
            foreach (SkillGrownGroup group in m_groups)
            {
                group.ForceMaster(masterSkillIDs);
            }
        }

        public void ForceMasterAll(int level)
        {
            foreach (SkillGrownGroup group in m_groups)
            {
                group.ForceMaster(level);
            }
        }

        /// <summary>
        /// Masters the whole of the first group that is not fully mastered.
        /// </summary>
        public void ForceMasterNextGroup()
        {
            SkillGrownGroup next = m_groups.Find(group => !group.Mastered);
            if (next != null)
            {
                next.ForceMaster();
            }
        }

        public void ResetMasteredAll()
        {
            foreach (SkillGrownGroup group in m_groups)
            {
                group.ResetMastered();
            }
        }

        /// <summary>
        /// Tabs are counted from 1, as the skill init packets carry them.
        /// </summary>
        public void ResetMasteredTabGroup(byte[] tabIndices)
        {
            if (tabIndices == null)
            {
                return;
            }
            foreach (SkillGrown grown in m_growns.Values)
            {
                if (Array.IndexOf(tabIndices, (byte)grown.TabIndex) >= 0)
                {
                    grown.SetMastered(false);
                }
            }
        }

        /// <summary>
        /// Takes every option of the tree off the creature.
        /// </summary>
        public void Dispose()
        {
            foreach (SkillGrown grown in m_growns.Values)
            {
                grown.Clear();
            }
        }
    }
}
