// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo, what an Animator tells of its state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int m_fullPathHash;
        int m_shortNameHash;
        float m_normalizedTime;
        float m_length;
        float m_speed;
        bool m_loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, float speed, bool loop)
        {
            m_fullPathHash = fullPathHash;
            m_shortNameHash = shortNameHash;
            m_normalizedTime = normalizedTime;
            m_length = length;
            m_speed = speed;
            m_loop = loop;
        }

        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        public bool loop { get { return m_loop; } }

        // A name matches the state's own name or its path ("Layer.State").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_fullPathHash || hash == m_shortNameHash;
        }
    }
}
