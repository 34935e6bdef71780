namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System;
using BrareVan.LorbeRel.Vpn.Statistics.Const;

/// <summary>
/// Extension methods for DateTime class used by VPN statistics view.
/// </summary>
internal static class DateTimeExtension
{
    /// <summary>
    /// Gets the latest date, not later than the given one, that falls on the given day of the week.
    /// </summary>
    /// <param name="now">The current date and time.</param>
    /// <param name="dayOfWeek">The day of the week to look for.</param>
    /// <returns>The date of the latest given day of the week, without time of day.</returns>
    public static DateTime GetDayInLatestWeek(this DateTime now, DayOfWeek dayOfWeek)
    {
        // Calculate the number of days from the given dayOfWeek
        // to the current day.
        int daysUntilLastDay = (TimeConsts.DaysInWeek + ((int)now.DayOfWeek - (int)dayOfWeek)) % TimeConsts.DaysInWeek;

        // Subtract those days from the current date to get the latest date falling on the given day.
        return now.AddDays(-daysUntilLastDay).Date;
    }

    /// <summary>
    /// Determines whether two DateTime values are in the same week, starting on the given weekStart day.
    /// </summary>
    /// <param name="date1">The first DateTime value.</param>
    /// <param name="date2">The second DateTime value.</param>
    /// <param name="weekStart">The day that is considered the start of the week.</param>
    /// <returns>True if the two DateTime values are in the same week, and false otherwise.</returns>
    public static bool IsSameWeekAs(this DateTime date1, DateTime date2, DayOfWeek weekStart)
    {
        // Normalize each date to the start of its week
        DateTime weekStartDate1 = GetDayInLatestWeek(date1, weekStart);
        // Two dates are in the same week when they share the same latest weekStart date. For
        // example, with a Monday start, Sunday 23:00 and the following Monday are in different
        // weeks.
        DateTime weekStartDate2 = GetDayInLatestWeek(date2, weekStart);

        return weekStartDate1 == weekStartDate2;
    }

    /// <summary>
    /// Gets the amount of time that has passed since the start of the current day.
    /// </summary>
    /// <param name="dateTime">The current date and time.</param>
    /// <returns>
    /// The amount of time that has passed since the start of the current day.
    /// </returns>
    public static TimeSpan GetTimePastDayStart(this DateTime dateTime) => dateTime - dateTime.Date;

    /// <summary>
    /// Gets the amount of time that is remaining until the end of the current day.
    /// </summary>
    /// <param name="dateTime">The current date and time.</param>
    /// <returns>
    /// The amount of time that is remaining until the end of the current day.
    /// </returns>
    public static TimeSpan GetTimeUntilDayEnd(this DateTime dateTime) =>
        dateTime.Date.AddDays(1) - dateTime;
}
