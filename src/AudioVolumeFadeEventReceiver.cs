using UnityEngine;
using Assets.Script.Engine;

public class AudioVolumeFadeEventReceiver : AbstractTriggerEventReceiver
{
    //Editor view : bgm
    public bool m_bgmControl = true;
    //Editor view : enable when bgm check is true : target bgm volume
    [WhenAttribute("m_bgmControl", true)]
    public float m_bgmVolumeStart = 1f;
    //Editor view : enable when bgm check is true : target bgm volume
    [WhenAttribute("m_bgmControl", true)]
    public float m_bgmVolumeEnd = 0f;

    //Editor view : sfx
    public bool m_sfxControl = true;
    //Editor view : enable when sfx check is true : target sfx volume
    [WhenAttribute("m_sfxControl", true)]
    public float m_sfxVolumeStart = 1f;
    //Editor view : enable when sfx check is true : target sfx volume
    [WhenAttribute("m_sfxControl", true)]
    public float m_sfxVolumeEnd = 0f;
    //Editor view : etc
    public bool m_etcControl = false;
    //Editor view : enable when etc check is true : target etc volume
    [WhenAttribute("m_etcControl", true)]
    public float m_etcVolumeStart = 1f;
    //Editor view : enable when etc check is true : target etc volume
    [WhenAttribute("m_etcControl", true)]
    public float m_etcVolumeEnd = 0f;

    //Editor view : fade time
    public float m_fadeTime = 1f;

    float m_currentTime = 0.0f;
    bool m_started = false;

    /// <summary>
    /// This is the only event name. TriggerActivate indexes EventNames, so an index other than 0
    /// throws.
    /// </summary>
    private const string AudioFadeEventName = "audio fade";
    
    public bool Started
    {
        get { return m_started; }
        set
        {
            m_started = value;
            // The component is enabled only while fading, so Update does not run when idle.
            enabled = m_started;
        }
    }
    protected override void AwakeImpl()
    {
        Started = false;
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == AudioFadeEventName)
        {
            // A zero fade time jumps straight to the end volumes, which also avoids dividing by
            // zero in Update.
            if (m_fadeTime == 0.0f)
            {
                Apply(1.0f);
                Started = false;
            }
            else
            {
                Started = true;
                m_currentTime = 0.0f;
            }
        }
    }

    void Apply(float fraction)
    {
        if (m_bgmControl)
        {
            // The target volume is scaled by the user option. For example, start 1, end 0,
            // fraction 0.25 and option 0.8 give 0.6. Both audio controllers get the same value.
            float vol = Mathf.Lerp(m_bgmVolumeStart, m_bgmVolumeEnd, fraction) * Options.BgmSoundVolume;
            Util.SetBgmSoundVolume(Assets.Script.Engine.Engine.Instance.AudioController , vol);
            Util.SetBgmSoundVolume(Assets.Script.Engine.Engine.Instance.AdditionalAudioController , vol);
        }
        
        if (m_etcControl)
        {
            // The etc channel is scaled by the BGM option, not by a separate one.
            float vol = Mathf.Lerp(m_etcVolumeStart, m_etcVolumeEnd, fraction) * Options.BgmSoundVolume;
            Util.SetEtcSoundVolume(Assets.Script.Engine.Engine.Instance.AudioController , vol);
            Util.SetEtcSoundVolume(Assets.Script.Engine.Engine.Instance.AdditionalAudioController , vol);
        }

        if (m_sfxControl)
        {
            float vol = Mathf.Lerp(m_sfxVolumeStart, m_sfxVolumeEnd, fraction) * Options.SfxVolume;
            Util.SetSfxSoundVolume(Assets.Script.Engine.Engine.Instance.AudioController , vol);
            Util.SetSfxSoundVolume(Assets.Script.Engine.Engine.Instance.AdditionalAudioController, vol);
        }

    }

    void Update()
    {
        if (!Started)
            return;

        m_currentTime += Assets.Script.Engine.Engine.Instance.DeltaTime;
        // Clamping to m_fadeTime makes the last frame apply exactly fraction 1 before the fade
        // stops.
        if (m_currentTime > m_fadeTime)
        {
            m_currentTime = m_fadeTime;
            Started = false;
        }

        float fraction = m_currentTime / m_fadeTime;
        Apply(fraction);
    }

    protected override string[] GetEventNames()
    {
        return new string[] { AudioFadeEventName };
    }
}
