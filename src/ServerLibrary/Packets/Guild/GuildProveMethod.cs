/*
 * Byte-backed join approval modes: Auto 0, Manual 1 and Count 2. Free aliases Auto.
 */
namespace ServerLibrary.Packets.Guild
{
    public enum GuildProveMethod : byte
    {
        Auto = 0,
        Manual,
        Count,
        Free = Auto,
    }
}
