/*
 * Per-type user ticket state: formula, type, count, remaining seconds, day key and update time.
 */
namespace ServerLibrary.Packets
{
    public struct UserTicketInfo
    {
        public TicketFormula TicketFormula;
        public UserTicketType UserTicketType;
        public int TicketCount;
        public int RemainSec;
        public int DayKey;
        public long UpdateTime;
    }
}
