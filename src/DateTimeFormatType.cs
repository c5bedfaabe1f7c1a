/// <summary>
/// Date display formats, from None 0 to MonthDayHourMinute 3.
/// </summary>
public enum DateTimeFormatType
{
	None		= 0,
	Day			= 1,
	MonthDay	= 2,
	MonthDayHourMinute = 3,
}
