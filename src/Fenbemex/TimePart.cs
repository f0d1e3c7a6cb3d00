/*
 * Names the date and time fields a caller can ask for.
 */
namespace Fenbemex
{
	// GameDateTime.GetDatePart / GetYMDTimePart で取り出す時間部
	public enum TimePart
	{
		Year,
		Month,
		Day,
		DayOfWeek,
		DayOfYear,
		DayOfWorld,
		Hour,
		Minute,
		Second,
		Millisecond,
	}
}
