// Stands in for the Unity engine: UnityEngine.Animation (legacy), keeping its clips and which one plays (nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states)
                    if (s.IsPlaying(wrapMode)) return true;
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_states)
                    if (s.name == name) return s;
                return null;
            }
        }

        public int GetClipCount() { return m_states.Count; }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_states.Add(new AnimationState(clip, newName));
        }

        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (m_clip == null) return false;
            return Play(m_clip.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) Stop(s);
            state.enabled = true;
            state.time = 0f;
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.IsPlaying(wrapMode);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states) Stop(s);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) Stop(s);
        }

        static void Stop(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_states) s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }

        public void Sample() { }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }
    }
}
