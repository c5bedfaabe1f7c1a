/*
 * Byte-backed days where Sunday 0 through Saturday 6 match System.DayOfWeek values; Everyday is 7
 * and None is 8.
 */
namespace ServerLibrary.Packets
{
    public enum WeekdayType : byte
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Everyday,
        None
    }
}
