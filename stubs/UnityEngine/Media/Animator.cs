// Stands in for the Unity engine: UnityEngine.Animator, keeping its state, parameters and play time (nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Length given to a state whose clip is not known: the engine's length of a state with no motion.
        const float EmptyStateLength = 1f;

        Dictionary<int, float> m_floats = new Dictionary<int, float>();
        Dictionary<int, int> m_ints = new Dictionary<int, int>();
        Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        HashSet<int> m_triggers = new HashSet<int>();
        string m_stateName = "";
        int m_stateHash;
        float m_stateTime;
        float m_stateSince;
        float m_advanced;
        float m_speed = 1f;
        RuntimeAnimatorController m_controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                Rebind();
            }
        }

        public float speed
        {
            get { return m_speed; }
            set
            {
                m_stateTime = StateTime();
                m_stateSince = Now();
                m_advanced = 0f;
                m_speed = value;
            }
        }

        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized { get { return m_controller != null; } }
        public int layerCount { get { return 1; } }
        public bool hasBoundPlayables { get { return m_controller != null; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFF);
        }

        float Now() { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; }

        float StateTime() { return m_stateTime + ((Now() - m_stateSince) + m_advanced) * m_speed; }

        AnimationClip StateClip()
        {
            if (m_controller == null || m_controller.animationClips == null) return null;
            foreach (AnimationClip c in m_controller.animationClips)
                if (c != null && c.name == m_stateName) return c;
            return null;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            bool same = stateName == m_stateName;
            m_stateName = stateName ?? "";
            m_stateHash = StringToHash(m_stateName);
            if (!same || !float.IsNegativeInfinity(normalizedTime))
                SetStateTime(float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            bool same = stateNameHash == m_stateHash;
            if (!same) m_stateName = "";
            m_stateHash = stateNameHash;
            if (!same || !float.IsNegativeInfinity(normalizedTime))
                SetStateTime(float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        // The fade is not blended: the new state starts at once.
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }

        void SetStateTime(float normalizedTime)
        {
            m_stateTime = normalizedTime * StateLength();
            m_stateSince = Now();
            m_advanced = 0f;
        }

        float StateLength()
        {
            AnimationClip clip = StateClip();
            return clip != null && clip.length > 0f ? clip.length : EmptyStateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = StateClip();
            float length = StateLength();
            return new AnimatorStateInfo(StringToHash("Base Layer." + m_stateName), m_stateHash, StateTime() / length, length, m_speed, clip != null && clip.isLooping);
        }

        // Fades are not blended, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public bool HasState(int layerIndex, int stateID)
        {
            if (m_controller == null) return false;
            foreach (AnimationClip c in m_controller.animationClips)
                if (c != null && StringToHash(c.name) == stateID) return true;
            return false;
        }

        // Moves the play time on by deltaTime (seconds, before speed).
        public void Update(float deltaTime) { m_advanced += deltaTime; }

        public void Rebind()
        {
            m_stateName = "";
            m_stateHash = 0;
            SetStateTime(0f);
        }

        public void StopPlayback() { }
        public void StartPlayback() { }
        public void Stop() { m_speed = 0f; }

        public void SetFloat(string name, float value) { m_floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { m_bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_bools.TryGetValue(id, out v) && v; }
        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }
        public void ResetTrigger(string name) { m_triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_triggers.Remove(id); }
    }
}
