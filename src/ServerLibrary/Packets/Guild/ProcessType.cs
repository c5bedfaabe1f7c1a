/*
 * Byte-backed registration and entry phases with explicit values 0 to 5; TIME_OVER follows
 * implicitly as 6.
 */
namespace ServerLibrary.Packets.Guild
{
	public enum ProcessType : byte
	{
		REGIST_IMPOSSIBLE = 0,
		REGIST_POSSIBLE = 1,
		REGIST_COMPLETE = 2,
		ENTER_IMPOSSIBLE = 3,
		ENTER_POSSIBLE = 4,
		NONE=5,
		TIME_OVER,
	}
}
