/*
 * Kills the player character on any event it receives, as long as a player exists.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

public class KillPCEventReciever : AbstractTriggerEventReceiver 
{
    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex) 
    {
		if (Util.IsNull(Engine.Instance.Player))
			return;

		Engine.Instance.Player.Die(DefeatType.None, null, true, true, true);
    }

    protected override string[] GetEventNames() {
		return new string[1] { "KillPC" };
	}
}
