// Stands in for the Unity engine: UnityEngine.ParticleSystem, keeping its settings and whether it plays (no particles are simulated).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 axisOfRotation;
        }

        bool m_started;
        bool m_playing;
        float m_startedAt;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public int maxParticles { get; set; } = 1000;
        public float playbackSpeed { get; set; } = 1f;

        // No particles are made.
        public int particleCount { get { return 0; } }

        // A system that plays on awake counts as started the first time it is asked.
        void Begin()
        {
            if (m_started) return;
            m_started = true;
            if (playOnAwake)
            {
                m_playing = true;
                m_startedAt = Time.time;
            }
        }

        // A system that does not loop stops emitting after its duration; its last particles live one lifetime more.
        public bool isPlaying
        {
            get
            {
                Begin();
                return m_playing && (loop || (Time.time - m_startedAt) * playbackSpeed < startDelay + duration + startLifetime);
            }
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.isPlaying) ps.m_startedAt = Time.time;
                ps.m_started = true;
                ps.m_playing = true;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_started = true;
                ps.m_playing = false;
            }
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.isPlaying) return true;
            return false;
        }

        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }
}
