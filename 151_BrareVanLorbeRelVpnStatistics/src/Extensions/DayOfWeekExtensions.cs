namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System;
using System.Linq;
using BrareVan.LorbeRel.Vpn.Statistics.Const;

/// <summary>
/// Extensions for the DayOfWeek enum.
/// </summary>
internal static class DayOfWeekExtensions
{
    /// <summary>
    /// Gets seven week days starting from the specified day.
    /// </summary>
    /// <param name="fromDay">Starting day of the week.</param>
    /// <returns>DayOfWeek array containing all week days.</returns>
    public static DayOfWeek[] GetWeekDaysFrom(this DayOfWeek fromDay) => Enumerable
        .Range(0, TimeConsts.DaysInWeek)
        .Select(i => (DayOfWeek)(((int)fromDay + i) % TimeConsts.DaysInWeek))
        .ToArray();

    /// <summary>
    /// Gets a DateTime that corresponds to the day of the week relative to the given weekStart
    /// and current date.
    /// </summary>
    /// <param name="day">The day of the week to find the date for.</param>
    /// <param name="weekStart">The day that is considered the start of the week.</param>
    /// <param name="now">The reference date.</param>
    /// <returns>The DateTime that corresponds to the given day of the week relative to the given
    /// weekStart and current date.</returns>
    public static DateTime GetDateForDayOfWeek(this DayOfWeek day, DayOfWeek weekStart,
        DateTime now)
    {
        // Adding 7 before the modulo keeps the offset non-negative. With a Monday start, Sunday
        // gives 6.
        int offset = ((int)day - (int)weekStart + TimeConsts.DaysInWeek) % TimeConsts.DaysInWeek;
        int currentDayOffset = ((int)now.DayOfWeek - (int)weekStart + TimeConsts.DaysInWeek) % TimeConsts.DaysInWeek;

        // The result is in the same week as now. Days later in the week give future dates.
        return now.Date.AddDays(offset - currentDayOffset);
    }
}
