/*
 * Switches to boss-clear music when its "play" event fires. The current music stops, then an
 * optional one-shot sound and an optional finish track play. Once the engine reports
 * FinishMusicPlayed, further firings do nothing.
 */
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class PlayClearMusicEventReceiver : AbstractTriggerEventReceiver
{
    private const string PlayEventName = "play";

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // The event is matched by its name rather than by its position.
        if (EventNames[eventIndex] == PlayEventName)
        {
            Play();
        }
    }

    private void Play()
    {
        if (Engine.Engine.Instance.FinishMusicPlayed) return;

        Engine.Engine.Instance.StopMusic(-1f);

        // Each sound ID is optional; a null or empty ID is skipped.
        if (!string.IsNullOrEmpty(Engine.Engine.Instance.DataManager.m_bossClearSound1))
            AudioController.Play(Engine.Engine.Instance.DataManager.m_bossClearSound1);

        if (!string.IsNullOrEmpty(Engine.Engine.Instance.DataManager.m_bossClearSound2))
            Engine.Engine.Instance.PlayFinishMusic(Engine.Engine.Instance.DataManager.m_bossClearSound2, 0f);
    }

    protected override string[] GetEventNames()
    {
        return new[] { PlayEventName };
    }
}
