using System;
using System.Collections.Generic;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    /// <summary>
    /// One node of a skill tree: whether the player has mastered it, what stops it being
    /// mastered, and the option it gives while mastered.
    /// </summary>
    public class SkillGrown : IGrown
    {
        private readonly SkillGrownTable.Info m_info;
        private readonly int m_tabIndex;
        private readonly SkillGrownManager m_manager;
        private readonly IOptionManager m_optionManager;
        private IOptionHandle m_optionHandle;
        private bool m_mastered;

        public SkillGrown(SkillGrownTable.Info info, int tabIndex, SkillGrownManager manager, IOptionManager optionManager)
        {
            m_info = info;
            m_tabIndex = tabIndex;
            m_manager = manager;
            m_optionManager = optionManager;
        }

        public bool Mastered { get { return m_mastered; } }

        public SkillGrownTable.Info Info { get { return m_info; } }

        public OptionTableID OptionID { get { return m_info.OptionID; } }

        /// <summary>
        /// The skill tab the node is shown on, counted from 1.
        /// </summary>
        public int TabIndex { get { return m_tabIndex; } }

        /// <summary>
        /// Only marks the node; the option follows at the next ApplyOption.
        /// </summary>
        public void SetMastered(bool mastered)
        {
            m_mastered = mastered;
        }

        public GrownQueryFlag MasterQuery(Level currentLevel, int currentSp)
        {
            GrownQueryFlag flag = 0;
            if (m_mastered)
            {
                flag |= GrownQueryFlag.Mastered;
            }
            if (Engine.Instance.SkillGrownLockManager.CheckLocked(m_info.LockID, currentLevel.RawValue))
            {
                flag |= GrownQueryFlag.Locked;
            }
            if (currentSp < m_info.UseSP)
            {
                flag |= GrownQueryFlag.NotEnoughSp;
            }
            if (!IsMasteredRequireGrown)
            {
                flag |= GrownQueryFlag.RequirePreMastered;
            }
            return flag;
        }

        /// <summary>
        /// Every node this one requires is mastered. A required id the class does not have
        /// cannot be mastered by it and so does not hold it back.
        /// </summary>
        public bool IsMasteredRequireGrown
        {
            get
            {
                if (m_info.RequireGrownIDs == null)
                {
                    return true;
                }
                foreach (SkillGrownID id in m_info.RequireGrownIDs)
                {
                    IGrown require = m_manager.GetGrown(id);
                    if (require != null && !require.Mastered)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gives the option while mastered and takes it off otherwise.
        /// </summary>
        public void ApplyOption()
        {
            if (!m_mastered)
            {
                Clear();
                return;
            }
            if (m_optionHandle != null || m_optionManager == null || m_info.OptionID == OptionTableID.Invalid)
            {
                return;
            }
            m_optionHandle = m_optionManager.Add(m_info.OptionGroup, m_info.OptionID);
        }

        /// <summary>
        /// Takes the option off; the mastered mark stays.
        /// </summary>
        public void Clear()
        {
            if (m_optionHandle != null)
            {
                m_optionHandle.Dispose();
                m_optionHandle = null;
            }
        }
    }
}
