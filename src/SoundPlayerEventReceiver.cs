/*
 * Plays a stand-alone audio clip at this object's position on "play" and fades it out on "stop".
 * Only the most recent AudioObject is kept, so "stop" acts on that one. The reference is then
 * dropped, which makes a second "stop" a no-op.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class SoundPlayerEventReceiver : AbstractTriggerEventReceiver
{
    private const string PlayEventName = "play";
    private const string StopEventName = "stop";

    public string m_audioID;
    public float m_stopFadeoutTime;

    private AudioObject m_playedAudioObject;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == PlayEventName)
        {
            PlaySound();
        }
        else if (EventNames[eventIndex] == StopEventName)
        {
            StopSound();
        }
    }

    private void PlaySound()
    {
        // Without an audio ID nothing plays, and the stored object is left unchanged.
        if (!string.IsNullOrEmpty(m_audioID))
        {
            m_playedAudioObject = EffectCreator.CreateStandAloneAudio(m_audioID, transform.position, 1f);
        }
    }

    private void StopSound()
    {
        if (m_playedAudioObject != null)
        {
            // m_stopFadeoutTime is the fade-out length handed to Stop.
            m_playedAudioObject.Stop(m_stopFadeoutTime);
            m_playedAudioObject = null;
        }
    }

    protected override string[] GetEventNames()
    {
        return new[] { PlayEventName, StopEventName };
    }
}
