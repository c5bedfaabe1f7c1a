/*
 * Groggy kinds, with None as 0 followed by values 1 to 3.
 */
namespace Assets.Script.Engine
{
	public enum GroggyType
	{
		None          = 0,
		GroggyDown    = 1,
		Groggy        = 2,
		GroggyRidable = 3,
	}
}
