/*
 * Ticket state: type, count, remaining seconds and a long update time.
 */
namespace ServerLibrary.Packets
{
    public struct TicketInfo
    {
        public TicketType TicketType;
        public int TicketCount;
        public int RemainSec;
        public long UpdateTime;
    }
}
