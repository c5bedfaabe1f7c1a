// Stands in for the Unity engine: UnityEngine.AudioSource, keeping its settings and play time (no audio is played).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_playing;
        bool m_paused;
        float m_time;
        float m_startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }

        public float time
        {
            get { return m_playing && !m_paused ? m_time + (Time.time - m_startedAt) * pitch : m_time; }
            set
            {
                m_time = value;
                m_startedAt = Time.time;
            }
        }

        // A sound that does not loop ends after its clip's length.
        public bool isPlaying
        {
            get { return m_playing && !m_paused && (loop || (clip != null && time < clip.length)); }
        }

        public void Play()
        {
            m_playing = true;
            m_paused = false;
            time = 0f;
        }

        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
        }

        public void Pause()
        {
            m_time = time;
            m_paused = true;
        }

        public void UnPause()
        {
            m_startedAt = Time.time;
            m_paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
