/*
 * On "quake" it shakes the engine camera with m_quake, but only when the camera's spring target is
 * strictly closer than m_quake.RangeInPlayer to this object's position.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CameraQuakeEventReceiver : AbstractTriggerEventReceiver {
	private const string QuakeEventName = "quake";

	public AttackTable.CameraQuake m_quake;
	
	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		if (EventNames[eventIndex] == QuakeEventName)
		{
			var distance = CommonMath.GetDistance(Engine.Instance.Camera.SpringTargetPosition, transform.position);
			if (distance < m_quake.RangeInPlayer)
			{
				Engine.Instance.Camera.Quake(m_quake);
			}
		}
	}

	protected override string[] GetEventNames() {
		return new string[] { QuakeEventName };
	}
}
