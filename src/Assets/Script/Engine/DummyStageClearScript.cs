using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine
{
    /// <summary>
    /// Stage-clear placeholder that is cleared only by ForceStageClear. isImmediatly is ignored and
    /// Delay is always 0.
    /// </summary>
    public class DummyStageClearScript : IStageClearScript
    {
        private bool m_isCleared;

        public DummyStageClearScript()
        {
        }

        public void ForceStageClear(bool isImmediatly)
        {
            m_isCleared = true;
        }

        public bool IsCleared
        {
            get { return m_isCleared; }
        }

        public float Delay { get; private set; }

        public bool DecidedToBeCleard
        {
            get { return m_isCleared; }
        }
    }
}
