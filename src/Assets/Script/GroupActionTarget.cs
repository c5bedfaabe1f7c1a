/*
 * Lists three ways to pick targets: all of them, a random one, or the closest.
 */
namespace Assets.Script
{
	public enum GroupActionTarget
	{
		All,
		Random,
		Closest,
	}
}
