using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    /// <summary>
    /// Stage mode where the party protects a core: SetCore makes the stage's core creature the
    /// engine's Core (the one defence monsters go for), and the stage fails once the core dies.
    /// </summary>
    public class ProtectModeScript : MonoBehaviour, IGameMode
    {
        public CreatureScript m_core;
        public string m_failMsg;

        private bool m_failed;

        public bool IsFailed()
        {
            return m_failed;
        }

        /// <summary>
        /// The core is the same creature on every client; isHost does not change it.
        /// </summary>
        public void SetCore(bool isHost)
        {
            Engine.Engine.Instance.Core = m_core;
        }

        private void Update()
        {
            if (m_failed)
                return;

            CreatureScript core = Engine.Engine.Instance.Core;
            if (Util.IsNull(core) || core != m_core)
                return;

            if (core.IsDead)
            {
                m_failed = true;

                if (!string.IsNullOrEmpty(m_failMsg))
                {
                    UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
                    uiContainer.CreateNotice(true, m_failMsg, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
                }
            }
        }
    }
}
