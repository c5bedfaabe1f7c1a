/*
 * System AI kinds numbered 0 to 4, with Dummy at zero as the default.
 */
using ServerLibrary;



namespace Assets.Script.Common
{
    public enum SystemAIType
    {
        Dummy = 0,
        Player = 1,
        PvpPlayer = 2,
        Statue = 3,
		GoldenToad = 4
	}
}
