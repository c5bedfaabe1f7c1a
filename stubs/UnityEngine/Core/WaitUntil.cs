// Stands in for the Unity engine: UnityEngine.WaitUntil.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }

        public override bool keepWaiting { get { return !m_predicate(); } }
    }
}
