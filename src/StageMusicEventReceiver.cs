/*
 * Plays stage music chosen by trigger event index, with one event per element plus a final stop
 * event. Switching tracks fades out the old one using its element's fade-out time. When both the
 * old and new elements are seamless, the new track starts at the old track's playback time.
 * m_currentIndex and m_audioObject together describe what is playing, and StopMusic resets both.
 */
using UnityEngine;
using Engine = Assets.Script.Engine;

public class StageMusicEventReceiver : AbstractTriggerEventReceiver
{
    /// <summary>
    /// Index played whenever the component is enabled; a negative value means no default music.
    /// </summary>
    public int m_defaultMusicIndex = -1;

    public Element[] m_elements = new Element[0];

    private int m_currentIndex;
    private AudioObject m_audioObject;

    private void OnEnable()
    {
        if (m_defaultMusicIndex >= 0)
        {
            PlayMusic(m_defaultMusicIndex);
        }
    }

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // An index equal to the element count is the "_STOP_MUSIC_" event built by GetEventNames;
        // with two elements, for example, index 2 stops the music.
        if (m_elements.Length == eventIndex)
        {
            StopMusic();
        }
        else
        {
            PlayMusic(eventIndex);
        }
    }

    private void StopMusic()
    {
        m_currentIndex = -1;

        if (m_audioObject != null)
        {
            m_audioObject.Stop();
            m_audioObject = null;
        }
    }

    private void PlayMusic(int index)
    {
        // An index outside the array throws here, and that includes a default index past the end.
        var nextElement = m_elements[index];
        var seamlessTime = 0f;

        if (m_audioObject != null)
        {
            var oldElement = GetOldElement();

            if (IsSeamless(oldElement, nextElement))
            {
                // For example, if the old track is 42.5 seconds in and both elements are seamless,
                // the new track starts at 42.5 seconds.
                seamlessTime = m_audioObject.audioTime;
            }

            // The fade-out time comes from the old element even when that element is not seamless.
            m_audioObject.Stop(oldElement.m_fadeOutTime);
            m_audioObject = AudioController.Play(nextElement.m_musicID, 1f, 0f, seamlessTime);
        }
        else
        {
            m_audioObject = AudioController.Play(nextElement.m_musicID);
        }

        m_currentIndex = index;
    }

    private static bool IsSeamless(Element oldElement, Element nextElement)
    {
        if (oldElement == null || nextElement == null) return false;

        return oldElement.m_seamless && nextElement.m_seamless;
    }

    private Element GetOldElement()
    {
        Element oldElement = null;

        if (m_currentIndex >= 0)
        {
            oldElement = m_elements[m_currentIndex];
        }

        return oldElement;
    }

    protected override string[] GetEventNames()
    {
        // With no elements there is no stop event either.
        if (m_elements.Length == 0) return new string[0];

        string[] events = new string[m_elements.Length + 1];

        for (int i = 0; i < m_elements.Length; i++)
        {
            var element = m_elements[i];
            events[i] = element.m_musicID;
        }

        events[m_elements.Length] = "_STOP_MUSIC_";

        return events;
    }

    [System.Serializable]
    public class Element
    {
        public string m_musicID;
        public bool m_seamless = true;

        [When("m_seamless", true)] public float m_fadeOutTime = 2f;
    }
}
