/*
 * Groggy overrides; the special cases use gap values 90, 100, 101 and 102.
 */
namespace Assets.Script.Engine
{
	public enum GroggyInfo
	{
		Original              = 0,
		Groggy2InsteadGroggy  = 1,
		AlwaysOccur			  = 90,
		NeverOccur			  = 100,
		GroggyOnly			  = 101,
		GroggyDownOnly		  = 102,
	}
}
