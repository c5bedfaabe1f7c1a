/*
 * Byte settings 0 to 3 pick an alarm reception window; 4 is None.
 */
namespace ServerLibrary.Packets
{
	public enum AlarmInfo : byte
	{
		Alway_Deny = 0,
		Night_Reception = 1,
		DayTime_Reception = 2,
		Always_Reception = 3,

		None = 4,
	}
}
