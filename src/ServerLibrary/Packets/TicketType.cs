/*
 * Byte-backed ticket modes, PVE 0 to Multi 6; PvE aliases PVE.
 */
namespace ServerLibrary.Packets
{
    public enum TicketType : byte
    {
        PVE,
        COOP,
        DEFENCE,
        PVP,
        FREE_FOR_ALL,       
        GUILD_BATTLE,
        Multi,
        PvE = PVE,
    }
}
