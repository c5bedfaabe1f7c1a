// Stands in for the audio toolkit's AudioController: it keeps what is playing (music, sounds, their ids and positions) and plays nothing.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static AudioController s_instance;
    private static AudioObject s_currentMusic;

    /// <summary>
    /// An additional controller only adds sounds; it never becomes the Instance.
    /// </summary>
    public bool isAdditionalAudioController;

    public float musicCrossFadeTime;

    /// <summary>
    /// The categories set up on the controller (with a prefab); none by default.
    /// </summary>
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    public static AudioController Instance
    {
        get { return s_instance; }
    }

    private void Awake()
    {
        if (!isAdditionalAudioController && s_instance == null)
        {
            s_instance = this;
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public AudioCategory _GetCategory(string name)
    {
        for (int i = 0; i < AudioCategories.Length; ++i)
        {
            if (AudioCategories[i] != null && AudioCategories[i].Name == name)
            {
                return AudioCategories[i];
            }
        }
        return null;
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f, 0f, 0f);
    }

    public static AudioObject Play(string audioID, Transform parentObj)
    {
        return Create(audioID, parentObj, 1f, 0f, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay, float startTime)
    {
        return Create(audioID, null, volume, delay, startTime);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        return PlayMusic(audioID, 1f, 0f, 0f);
    }

    /// <summary>
    /// The music playing before fades out over musicCrossFadeTime while the new one starts.
    /// </summary>
    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        StopMusic(s_instance != null ? s_instance.musicCrossFadeTime : 0f);
        s_currentMusic = Create(audioID, null, volume, delay, startTime);
        return s_currentMusic;
    }

    public static bool StopMusic()
    {
        return StopMusic(0f);
    }

    public static bool StopMusic(float fadeOut)
    {
        if (s_currentMusic == null || !s_currentMusic.IsPlaying())
        {
            s_currentMusic = null;
            return false;
        }

        s_currentMusic.Stop(fadeOut);
        s_currentMusic = null;
        return true;
    }

    public static bool PauseMusic(float fadeOut)
    {
        if (s_currentMusic == null || !s_currentMusic.IsPlaying())
        {
            return false;
        }

        s_currentMusic.Pause();
        return true;
    }

    public static bool UnpauseMusic(float fadeIn)
    {
        if (s_currentMusic == null || !s_currentMusic.IsPlaying() || !s_currentMusic.isPaused)
        {
            return false;
        }

        s_currentMusic.Unpause();
        return true;
    }

    /// <summary>
    /// Stops every playing sound with this id; false when none was playing.
    /// </summary>
    public static bool Stop(string audioID, float fadeOutLength)
    {
        bool found = false;
        foreach (AudioObject audioObject in AudioObject.playing.ToArray())
        {
            if (audioObject.audioID == audioID)
            {
                audioObject.Stop(fadeOutLength);
                found = true;
            }
        }
        return found;
    }

    public static bool IsPlaying(string audioID)
    {
        foreach (AudioObject audioObject in AudioObject.playing)
        {
            if (audioObject.audioID == audioID)
            {
                return true;
            }
        }
        return false;
    }

    public static List<AudioObject> GetPlayingAudioObjects(bool includePausedAudio)
    {
        List<AudioObject> list = new List<AudioObject>();
        foreach (AudioObject audioObject in AudioObject.playing)
        {
            if (includePausedAudio || !audioObject.isPaused)
            {
                list.Add(audioObject);
            }
        }
        return list;
    }

    /// <summary>
    /// Sounds without a parent are kept under the controller, so they go when it goes.
    /// </summary>
    private static AudioObject Create(string audioID, Transform parentObj, float volume, float delay, float startTime)
    {
        GameObject go = new GameObject("AudioObject " + audioID);
        if (parentObj != null)
        {
            go.transform.parent = parentObj;
        }
        else if (s_instance != null)
        {
            go.transform.parent = s_instance.transform;
        }

        AudioObject audioObject = go.AddComponent<AudioObject>();
        audioObject.Begin(audioID, volume, delay, startTime);
        return audioObject;
    }
}
