/*
 * Byte-backed team sides: Red 0, which is the default, and Blue 1.
 */
namespace ServerLibrary.Packets.Guild
{
	public enum TeamType : byte
	{
		Red,
		Blue
	}
}
