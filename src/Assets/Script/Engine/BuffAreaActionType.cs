/*
 * Two area actions for a buff, numbered 0 and 1 implicitly.
 */
namespace Assets.Script.Engine
{
	public enum BuffAreaActionType
	{
		Explosion,
		ExplosionFixed,
	}
}
