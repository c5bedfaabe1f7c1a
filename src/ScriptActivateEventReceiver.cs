/*
 * Enables a chosen script after one delay and disables it again after a second delay, using a
 * small state machine advanced in Update. Firing "activate" again restarts the sequence from the
 * activation delay.
 */
using UnityEngine;
using Engine = Assets.Script.Engine;

public class ScriptActivateEventReceiver : AbstractTriggerEventReceiver
{
    private const string ActivateEventName = "activate";

    public float m_activeDelay;
    public float m_deActiveDelay;

    public MonoBehaviour m_script;

    /// <summary>
    /// Seconds left in the current delay state; Update clamps it at zero.
    /// </summary>
    private float m_remainDelay;
    private State m_state = State.Idle;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (eventIndex == 0)
        {
            m_state = State.ActivateDelay;
            m_remainDelay = m_activeDelay;
        }
    }

    protected override string[] GetEventNames()
    {
        return new string[] { ActivateEventName };
    }

    private void Update()
    {
        if (m_state == State.Idle) return;

        // Uses the engine's delta time rather than Unity's, so both delays follow engine time.
        m_remainDelay = Mathf.Max(m_remainDelay - Engine.Engine.Instance.DeltaTime, 0f);

        if (m_remainDelay > 0f) return;

        // Only one transition happens per frame. With both delays at 0, the script is enabled on
        // the first Update after firing and disabled on the next, so it stays on for one frame.
        switch (m_state)
        {
            case State.ActivateDelay:
                m_remainDelay = m_deActiveDelay;
                m_state = State.DeActivateDelay;
                m_script.enabled = true;
                break;

            case State.DeActivateDelay:
                m_state = State.Idle;
                m_script.enabled = false;
                break;
        }
    }

    private enum State
    {
        Idle,
        ActivateDelay,
        DeActivateDelay,
    }
}
