// Stands in for the audio toolkit's AudioObject: one sound "playing" (nothing is heard); it keeps its id, volume and play position until stopped.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    private static readonly List<AudioObject> s_playing = new List<AudioObject>();

    private string m_audioID;
    private float m_volume = 1f;
    private float m_audioTime;
    private float m_delay;
    private bool m_paused;
    private bool m_stopping;
    private float m_fadeOutLeft;

    public string audioID
    {
        get { return m_audioID; }
    }

    public float volume
    {
        get { return m_volume; }
        set { m_volume = value; }
    }

    /// <summary>
    /// Seconds played so far, counted from the start time it was given.
    /// </summary>
    public float audioTime
    {
        get { return m_audioTime; }
    }

    internal bool isPaused
    {
        get { return m_paused; }
    }

    internal static List<AudioObject> playing
    {
        get { return s_playing; }
    }

    internal void Begin(string id, float volume, float delay, float startTime)
    {
        m_audioID = id;
        m_volume = volume;
        m_delay = delay;
        m_audioTime = startTime;
        s_playing.Add(this);
    }

    /// <summary>
    /// True from Play until it is stopped and its fade-out has run out.
    /// </summary>
    public bool IsPlaying()
    {
        return s_playing.Contains(this);
    }

    public void Stop()
    {
        Stop(0f);
    }

    /// <summary>
    /// Stops after fading out over fadeOutLength seconds, then the object is destroyed.
    /// </summary>
    public void Stop(float fadeOutLength)
    {
        if (fadeOutLength <= 0f)
        {
            DestroyAudioObject();
            return;
        }

        if (!m_stopping || fadeOutLength < m_fadeOutLeft)
        {
            m_stopping = true;
            m_fadeOutLeft = fadeOutLength;
        }
    }

    public void DestroyAudioObject()
    {
        s_playing.Remove(this);
        Destroy(gameObject);
    }

    internal void Pause()
    {
        m_paused = true;
    }

    internal void Unpause()
    {
        m_paused = false;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (m_stopping)
        {
            m_fadeOutLeft -= deltaTime;
            if (m_fadeOutLeft <= 0f)
            {
                DestroyAudioObject();
                return;
            }
        }

        if (m_paused)
        {
            return;
        }

        if (m_delay > 0f)
        {
            m_delay -= deltaTime;
            return;
        }

        m_audioTime += deltaTime;
    }

    private void OnDestroy()
    {
        s_playing.Remove(this);
    }
}
