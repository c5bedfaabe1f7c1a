/*
 * Turns a list of kingdom stone levels into options registered with an IOptionManager. Refresh
 * disposes the handles from the previous call before adding one option in OptionGroup.None per
 * level entry, using the option that KingdomStoneTable gives for that stone's level. A null list
 * leaves no options registered.
 */
using System.Collections.Generic;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    public class KingdomStoneOptionManager
    {
        private readonly IOptionManager m_optionManager;

        private readonly List<IOptionHandle> m_options = new List<IOptionHandle>();

        public KingdomStoneOptionManager(IOptionManager optionManager)
        {
            m_optionManager = optionManager;
        }

        public void Refresh(KingdomStoneLevelInfo[] kingdomstoneLevelnfos)
        {
            // Clearing happens before the null check, so passing null removes every option added
            // earlier.
            ClearOptions();

            if (kingdomstoneLevelnfos == null)
                return;

            for (int i = 0; i < kingdomstoneLevelnfos.Length; ++i)
            {
                KingdomStoneLevelInfo levelInfo = kingdomstoneLevelnfos[i];
                KingdomStoneTableInfo tableInfo = KingdomStoneTable.GetInfo(levelInfo.KingdomStoneID);

                m_options.Add(m_optionManager.Add(OptionGroup.None, tableInfo.GetOption(levelInfo.Level)));
            }
        }

        private void ClearOptions()
        {
            for (int i = 0; i < m_options.Count; ++i)
            {
                m_options[i].Dispose();
            }

            m_options.Clear();
        }
    }
} // Assets.Script.Engine
