/*
 * Which side a buff applies to, relative to the source, valued 0 to 3.
 */
namespace Assets.Script.Engine
{
	public enum BuffTarget
	{
		To       = 0,
		From     = 1,
		ThisSideFrom  = 2,
		OtherSideFrom  = 3,
	}
}
