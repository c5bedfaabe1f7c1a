/*
 * Plays one random speech clip when a creature enters this object's trigger. By default only the
 * local player's creature counts. Nothing plays when no IDs are set or when the previous clip is
 * still playing.
 */
using UnityEngine;
using Assets.Script.Engine;

public class SpeechAudioScript : MonoBehaviour
{
    public string[] m_speechAudioIDs;
    public bool m_speechForMyself = true;
    private Collider m_collider;
    private AudioObject m_audioObject;

    private void Start()
    {
        // Moves the object onto the "Trigger" layer when it starts.
        gameObject.layer = LayerMask.NameToLayer("Trigger");
        m_collider = gameObject.GetComponent<Collider>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (m_speechAudioIDs == null || m_speechAudioIDs.Length == 0)
        {
            return;
        }

        CreatureScript creature = other.gameObject.GetComponent<CreatureScript>();
        if (creature == null)
        {
            return;
        }
        if (m_speechForMyself && creature.IsMySelf == false)
        {
            return;
        }

        // Only one clip plays at a time; entries during playback are ignored.
        if (m_audioObject != null && m_audioObject.IsPlaying())
        {
            return;
        }

        // The integer Random.Range excludes its upper bound, so every index is valid.
        int speachIndex = UnityEngine.Random.Range(0, m_speechAudioIDs.Length);
        string audioID = m_speechAudioIDs[speachIndex];
        m_audioObject = AudioController.Play(audioID, transform);
    }
}
