// Stands in for the Unity engine: UnityEngine.AsyncOperation, an operation that finishes over frames.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_isDone;

        public bool isDone { get { return m_isDone; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            m_isDone = true;
            completed?.Invoke(this);
        }
    }
}
