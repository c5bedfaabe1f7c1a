/*
 * On its "rescued" event, marks the CreatureScript on the same GameObject as rescued. When
 * m_completed is set, it also counts the hostage as saved in the combat recorder and flags the
 * rescue as complete.
 */
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class RescuedEventReceiverScript : AbstractTriggerEventReceiver
{
    private const string RescuredEventName = "rescued";
    
    public bool m_completed;

    protected override string[] GetEventNames()
    {
        return new[] { RescuredEventName };
    }

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == RescuredEventName)
        {
            Rescued();
        }
    }

    private void Rescued()
    {
        var creature = gameObject.GetComponent<CreatureScript>();

        // Without a creature on this object, the event does nothing.
        if (Util.IsNull(creature)) return;

        creature.SetRescued();

        if (m_completed)
        {
            // Each firing with m_completed set moves one hostage from the remaining count to the
            // rescued count.
            Engine.Engine.Instance.CombatRecorder.RemainHostageCount--;
            Engine.Engine.Instance.CombatRecorder.RescuedHostageCount++;
            creature.RescueCompleted = true;
        }
    }
}
