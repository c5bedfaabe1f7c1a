/*
 * Ends the stage, either on its "stageclear" event or through a direct ForceStageClear call. The
 * clear sequence fires the stage-clear sockets with the player as activator and kills all monsters
 * unless m_dontKillMonsters is set. It then marks the stage cleared and hides interactive UI,
 * after m_delay on the direct path or at once after m_preDelay on the event path. The engine keeps
 * this instance as its StageClearScript, and m_alreadyClearCalled makes the sequence run once.
 * DecidedToBeCleard turns true as soon as a clear is requested, but IsCleared turns true only when
 * ClearStage runs.
 */
using System.Collections;
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class StageClearScript : AbstractTriggerEventReceiver, IStageClearScript, IEventReceiverContainer
{
    private const string StageClearEventName = "stageclear";

    /// <summary>
    /// With a positive pre-delay, the event waits that long and then clears without m_delay.
    /// Otherwise the sequence starts at once and ClearStage waits m_delay. For example, pre-delay 1
    /// clears at 1 second, while pre-delay 0 with delay 2 clears at 2 seconds.
    /// </summary>
    public float m_preDelay;
    public float m_delay = 2f;

    public EventReceiveSocket[] m_stageClearEvents = new EventReceiveSocket[0];

    public bool m_dontKillMonsters;

    private bool m_alreadyClearCalled;
    private bool m_isCleared;

    public bool DecidedToBeCleard { get; private set; }

    protected override string[] GetEventNames()
    {
        return new[] { StageClearEventName };
    }

    public void Start()
    {
        // Registering in Start lets other code reach this instance through the engine.
        Engine.Engine.Instance.StageClearScript = this;
    }

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == StageClearEventName)
        {
            DecidedToBeCleard = true;

            if (m_preDelay > 0)
                StartCoroutine(ForceStageClearWithDealy());
            else
                ForceStageClear();
        }
    }

    private IEnumerator ClearStageWithDelay()
    {
        yield return new WaitForSeconds(m_delay);
        ClearStage();
    }

    private void ClearStage()
    {
        Engine.Engine.Instance.EndSlow();
        Engine.Engine.Instance.HideInteractiveUI = true;
        m_isCleared = true;
    }

    private IEnumerator ForceStageClearWithDealy()
    {
        yield return new WaitForSeconds(m_preDelay);
        ForceStageClear(true);
    }

    public void ForceStageClear(bool isImediatly = false)
    {
        // This is set before the guard, so repeat calls still record the decision even though the
        // sequence runs only once.
        DecidedToBeCleard = true;

        if (m_alreadyClearCalled) return;
        m_alreadyClearCalled = true;

        foreach (var i in m_stageClearEvents)
        {
            i.Activate(Engine.Engine.Instance.Player, gameObject);
        }

        if (!m_dontKillMonsters)
        {
            Engine.Engine.Instance.CreatureRepository.KillAllMonsters(true);
        }

        if (isImediatly)
        {
            ClearStage();
        }
        else
        {
            StartCoroutine(ClearStageWithDelay());
        }
    }

    public float Delay
    {
        get { return m_delay; }
    }

    public bool IsCleared
    {
        get
        {
            return m_isCleared;
        }
    }

    public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            yield return new System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>("Stage Clear", m_stageClearEvents);
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        // A null array is left as it is instead of being passed to the cleaner.
        if (m_stageClearEvents == null) return;

        m_stageClearEvents = EventReceiverSocketsCleaner.Cleaning(m_stageClearEvents);
    }
}
