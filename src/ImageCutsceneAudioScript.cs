/*
 * Plays cutscene audio in order from three id lists: background, effects, and a voice list chosen
 * by player class. Each list has its own cursor that advances by one per call; once a list is used
 * up, calls only log a warning. Awake creates an extra AudioController as a child with the option
 * volumes, and OnDestroy fades out every sound that was played.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

public class ImageCutsceneAudioScript : MonoBehaviour
{
    private const float m_fadeOutTime = 2f;

    public AudioController m_additionalAudioControllerPrefab = null;

    public string[] m_bgIds = null;
    public string[] m_fxds = null;
    public string[] m_voiceIdsPc1 = null;
    public string[] m_voiceIdsPc2 = null;
    public string[] m_voiceIdsPc3 = null;
    public string[] m_voiceIdsPc4 = null;
    public string[] m_voiceIdsPc5 = null;
    public string[] m_voiceIdsPc6 = null;

    /// <summary>
    /// Each cursor is the index of the next id to play in its list.
    /// </summary>
    private int m_bgCursor = 0;
    private int m_fxCursor = 0;
    private int m_voiceCursor = 0;

    private AudioController m_additionalAudioControllerInstance = null;
    private readonly List<AudioObject> m_playedAudioObjects = new List<AudioObject>();

    /// <summary>
    /// Class IDs 0 to 5 map to the lists Pc1 to Pc6; any other ID gives null, so PlayVoiceAudio
    /// only warns.
    /// </summary>
    private string[] VoiceIds
    {
        get
        {
            int playerClassID = Engine.Instance.PCClassID;
            switch (playerClassID)
            {
                case 0: return m_voiceIdsPc1;
                case 1: return m_voiceIdsPc2;
                case 2: return m_voiceIdsPc3;
                case 3: return m_voiceIdsPc4;
                case 4: return m_voiceIdsPc5;
                case 5: return m_voiceIdsPc6;
            }
            return null;
        }
    }

    void Awake()
    {
        // 추가 오디오 컨트롤러를 생성합니다.
        m_additionalAudioControllerInstance = GameObject.Instantiate(m_additionalAudioControllerPrefab) as AudioController;

        // 메인 옵션에 설정한 볼륨으로 조정합니다.
        Util.SetBgmSoundVolume(m_additionalAudioControllerInstance, Options.BgmSoundVolume);
        Util.SetEtcSoundVolume(m_additionalAudioControllerInstance, Options.BgmSoundVolume);
        Util.SetSfxSoundVolume(m_additionalAudioControllerInstance, Options.SfxSoundVolume);

        // 게임 종료시에 추가 오디오 컨트롤러를 제거하기 위해서 부모 객체를 설정합니다.
        m_additionalAudioControllerInstance.transform.parent = this.gameObject.transform;
    }

    /// <summary>
    /// The cursor is passed by ref so the caller's field advances, and only when a sound actually
    /// plays. With two ids, the first two calls play and the third warns.
    /// </summary>
    private void PlayAudio(ref int cursor, string[] ids)
    {
        if (ids == null || cursor >= ids.Length)
        {
            Debug.LogWarning("Audio is end");
            return;
        }

        string id = ids[cursor];

        AudioObject audioObject = AudioController.Play(id);
        // Kept so that OnDestroy can fade out the sound.
        m_playedAudioObjects.Add(audioObject);
        ++cursor;
    }

    public void PlayBgAudio()
    {
        PlayAudio(ref m_bgCursor, m_bgIds);
    }

    public void PlayFxAudio()
    {
        PlayAudio(ref m_fxCursor, m_fxds);
    }

    public void PlayVoiceAudio()
    {
        PlayAudio(ref m_voiceCursor, VoiceIds);
    }

    void OnDestroy()
    {
        // 게임 종료시에 모든 해당 모든 오디오를 종료합니다.
        for (int i = 0; i < m_playedAudioObjects.Count; ++i)
        {
            // Entries that are null are skipped.
            if (m_playedAudioObjects[i] == null)
            {
                continue;
            }

            m_playedAudioObjects[i].Stop(m_fadeOutTime);
        }

        m_playedAudioObjects.Clear();
    }
}
