// Stands in for the Unity engine: UnityEngine.AnimationState, a clip's play time within an Animation (nothing is animated).
namespace UnityEngine
{
    public class AnimationState
    {
        float m_time;
        float m_startedAt;
        bool m_running;

        internal readonly Animation m_owner;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        internal AnimationState CopyFor(Animation owner)
        {
            AnimationState copy = new AnimationState(owner, clip, name);
            copy.speed = speed;
            copy.wrapMode = wrapMode;
            copy.m_time = m_time;
            copy.m_startedAt = m_startedAt;
            copy.m_running = m_running;
            return copy;
        }

        // Time runs from when the state was played, at its speed.
        public float time
        {
            get { return m_running ? m_time + (Time.time - m_startedAt) * speed : m_time; }
            set
            {
                m_time = value;
                m_startedAt = Time.time;
            }
        }

        public bool enabled
        {
            get { return m_running; }
            set
            {
                if (m_running == value) return;
                m_time = time;
                m_startedAt = Time.time;
                m_running = value;
            }
        }

        // A clip that does not loop is done once its time has passed its length.
        internal bool IsPlaying(WrapMode defaultMode)
        {
            if (!m_running) return false;
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : defaultMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return time < length;
        }
    }
}
