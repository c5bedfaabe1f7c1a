/*
 * A combat type with its ticket info and the number of tickets it spends.
 */
namespace ServerLibrary.Packets
{
    public class CombatInfo
    {
        public CombatType   _CombatType;
        public TicketInfo   _TicketInfo;
        public int          SpendTicketCount;
    }
}
