/*
 * Weekday numbers from Sunday 0 to Saturday 6, declared in the global namespace.
 */
using System;

public enum DayOfWeek
{
    Sunday = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6
}
