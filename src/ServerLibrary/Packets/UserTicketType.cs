/*
 * Byte-backed ticket types: PVE 0, GUILD_WARFARE 1, MAX 2 and Coop 3. GUILD_WARFARE_TICKET aliases
 * 1.
 */
namespace ServerLibrary.Packets
{
    public enum UserTicketType : byte
    {
        PVE,
        GUILD_WARFARE,
        MAX,
        Coop,
        GUILD_WARFARE_TICKET = GUILD_WARFARE,
    }
}
