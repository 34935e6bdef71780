using System;

namespace BrareVan.LorbeRel.Audit.Extensions;

internal static class DateTimeExtensions
{
    /// <summary>
    ///     Helper method to add an extra tick at the end of the day if it has one (last tick of 23:59:59.999)
    ///     For UpdatedConnectedDuration calculation, because it uses &lt; comparison, 
    ///     if list edge items are those with the same timestamp, it gets wrong calculation,
    ///     this fixes it
    /// </summary>
    /// <param name="dateTime">The datetime</param>
    internal static DateTime AddEndOfDayTick(this DateTime dateTime)
    {
        // Only 23:59:59.9999999 moves, to midnight of the next day. Every other value is returned
        // unchanged, and AddTicks keeps the Kind.
        if (!dateTime.IsLastTickOfTheDay())
        {
            return dateTime;
        }

        return dateTime.AddTicks(1);
    }

    /// <summary>
    /// On the last day DateTime can hold, AddDays(1) throws ArgumentOutOfRangeException.
    /// </summary>
    internal static bool IsLastTickOfTheDay(this DateTime dateTime) =>
        dateTime == dateTime.Date.AddDays(1).Subtract(TimeSpan.FromTicks(1));
}
