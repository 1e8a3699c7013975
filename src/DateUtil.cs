/*
 * Treats MinValue, and any date in or before year 1601 (the Windows file-time origin), as no date.
 */
using System;

public static class DateUtil
{
	public static bool IsEmpty(DateTime date)
	{
		return date == DateTime.MinValue || date.Year <= 1601;
	}
}
