/*
 * Changes the player's skill cooldowns by event name. "Cooltime Reset" clears the current
 * cooldowns. The other two events set and release the player's ZeroCooltime flag.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CooltimeResetEventReceiver : AbstractTriggerEventReceiver {
	private const string EventName = "Cooltime Reset";
    private const string EventName2 = "Zero Cooltime";
    private const string EventName3 = "Release Zero Cooltime";

	protected override void AwakeImpl()
	{
	}

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == EventName)
        {
            // Clears the current cooldowns only. It does not change the ZeroCooltime flag.
            Engine.Instance.Player.CooltimeManager.Clear();
        }
        else if (EventNames[eventIndex] == EventName2)
        {
            Engine.Instance.Player.ZeroCooltime = true;
        }
        else if (EventNames[eventIndex] == EventName3)
        {
            Engine.Instance.Player.ZeroCooltime = false;
        }
    }

    protected override string[] GetEventNames()
    {
        return new string[] { EventName, EventName2, EventName3 };
    }

}
