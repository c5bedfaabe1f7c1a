/*
 * Stage trigger actions that turn combat on (0) or off (1).
 */
namespace Assets.Script.Engine
{
	public enum EventStageTriggerType
	{
		ActivateCombat = 0,
		DeactivateCombat = 1,
	}
}
