// Stands in for the Unity engine: UnityEngine.WaitWhile.
using System;

namespace UnityEngine
{
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }

        public override bool keepWaiting { get { return m_predicate(); } }
    }
}
