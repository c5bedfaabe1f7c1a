/*
 * Byte-backed ticket formulas: TIME 0, DAY 1 and MAX 2.
 */
namespace ServerLibrary.Packets
{
    public enum TicketFormula : byte
    {
        TIME,
        DAY,
        MAX
    }
}
