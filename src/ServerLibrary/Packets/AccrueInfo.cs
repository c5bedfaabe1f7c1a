/*
 * Accrue state: a day key, seconds accrued so far and the highest reward already received.
 */
namespace ServerLibrary.Packets
{
    public class AccrueInfo
    {
        public int         _DayKey;
        public int         _AccrueSec;
        public int         _MaxReceivedReward;
    }
}
