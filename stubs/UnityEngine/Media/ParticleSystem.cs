// Stands in for the Unity engine: UnityEngine.ParticleSystem, keeping its settings and whether it plays (no particles are simulated).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public Vector3 axisOfRotation;
            public float rotation;
            public float startSize;
            public float remainingLifetime;
            public float startLifetime;
            public Color32 startColor;
        }

        bool m_started;
        bool m_playing;
        bool m_paused;
        float m_time;
        float m_startedAt;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float playbackSpeed { get; set; } = 1f;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public uint randomSeed { get; set; }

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

        public float time
        {
            get
            {
                Begin();
                return m_playing && !m_paused ? m_time + (Time.time - m_startedAt) * playbackSpeed : m_time;
            }
            set
            {
                Begin();
                m_time = value;
                m_startedAt = Time.time;
            }
        }

        // A system that does not loop stops emitting after its duration; its last particles live one lifetime more.
        public bool isPlaying { get { Begin(); return m_playing && !m_paused && (loop || time < startDelay + duration + startLifetime); } }
        public bool isPaused { get { Begin(); return m_paused; } }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public bool isEmitting { get { Begin(); return m_playing && !m_paused && (loop || time < startDelay + duration); } }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_started = true;
                if (ps.m_paused) ps.m_startedAt = Time.time;
                else if (!ps.isPlaying) { ps.m_time = 0f; ps.m_startedAt = Time.time; }
                ps.m_playing = true;
                ps.m_paused = false;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_started = true;
                ps.m_playing = false;
                ps.m_paused = false;
                ps.m_time = 0f;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_time = ps.time;
                ps.m_paused = true;
            }
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_started = true;
                ps.m_time = (restart ? 0f : ps.time) + t;
                ps.m_playing = true;
                ps.m_paused = true;
            }
        }

        public bool IsAlive() { return IsAlive(true); }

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
