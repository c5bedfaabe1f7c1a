// Stands in for the Unity engine: UnityEngine.Animator, keeping its state and play time (nothing is animated).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Length given to a state whose clip is not known: the engine's length of a state with no motion.
        const float EmptyStateLength = 1f;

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

        float Now() { return Time.time; }

        float StateTime() { return m_stateTime + ((Now() - m_stateSince) + m_advanced) * m_speed; }

        AnimationClip StateClip()
        {
            if (m_controller == null || m_controller.animationClips == null) return null;
            foreach (AnimationClip c in m_controller.animationClips)
                if (c != null && c.name == m_stateName) return c;
            return null;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            bool same = stateName == m_stateName;
            m_stateName = stateName ?? "";
            m_stateHash = StringToHash(m_stateName);
            if (!same || !float.IsNegativeInfinity(normalizedTime))
                SetStateTime(float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        // The fade is not blended: the new state starts at once.
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime); }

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

        /// <summary>
        /// layerIndex is ignored: the state is always reported as on the base layer, with its full
        /// path hash made from "Base Layer." and the state name, whereas Unity reports the state of
        /// the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = StateClip();
            float length = StateLength();
            return new AnimatorStateInfo(StringToHash("Base Layer." + m_stateName), m_stateHash, StateTime() / length, length, m_speed, clip != null && clip.isLooping);
        }

        // Fades are not blended, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        /// <summary>
        /// layerIndex is ignored, and stateID is compared with the hashes of the controller's clip
        /// names, whereas Unity looks among the states of that layer.
        /// </summary>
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

        /// <summary>
        /// This does nothing here, while in Unity it ends the animator's recorder playback mode.
        /// </summary>
        public void StopPlayback() { }
        public void Stop() { m_speed = 0f; }
    }
}
