/*
 * Buff action contract that exposes its action type and an integer buff type.
 */
namespace Assets.Script.Engine
{
	public interface IBuffAction
	{
		BuffActionType BuffActionType { get; }
		int BuffType { get; }
	}
}
