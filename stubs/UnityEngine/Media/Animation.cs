// Stands in for the Unity engine: UnityEngine.Animation (legacy), keeping its clips and which one plays (nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        // A copy made by Instantiate starts with the original's states in its list: it takes copies of its own.
        List<AnimationState> States()
        {
            for (int i = 0; i < m_states.Count; i++)
                if (!ReferenceEquals(m_states[i].m_owner, this)) m_states[i] = m_states[i].CopyFor(this);
            return m_states;
        }

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States())
                    if (s.name == name) return s;
                return null;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_states.Add(new AnimationState(this, clip, newName));
        }

        public void RemoveClip(string clipName) { States().RemoveAll(s => s.name == clipName); }

        // Plays the default clip, which is also one of the animation's states.
        public bool Play()
        {
            if (m_clip == null) return false;
            if (this[m_clip.name] == null) AddClip(m_clip, m_clip.name);
            return Play(m_clip.name);
        }

        // Playing a clip stops the others.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in States())
                if (s != state) Stop(s);
            state.enabled = true;
            state.time = 0f;
            return true;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.IsPlaying(wrapMode);
        }

        public void Stop()
        {
            foreach (AnimationState s in States()) Stop(s);
        }

        static void Stop(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        public void Rewind()
        {
            foreach (AnimationState s in States()) s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(States()).GetEnumerator(); }
    }
}
