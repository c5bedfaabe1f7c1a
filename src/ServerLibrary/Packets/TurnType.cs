/*
 * Byte-backed turn directions 0 to 3, with None set apart at 100.
 */
namespace ServerLibrary.Packets
{
	public enum TurnType : byte
	{
		Left,
		Right,
		LeftFast,
		RightFast,
		None = 100
	}
}
