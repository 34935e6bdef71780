using System;

namespace BrareVan.LorbeRel.Family.Events;

/// <summary>
/// Local calendar days of a time zone.
/// </summary>
internal static class LocalDays
{
    public static DateOnly Of(this DateTimeOffset instant, TimeZoneInfo zone)
        => DateOnly.FromDateTime(TimeZoneInfo.ConvertTime(instant, zone).DateTime);

    /// <summary>
    /// The instant the day starts in the zone, with the offset in force at local midnight.
    /// </summary>
    public static DateTimeOffset Start(this DateOnly day, TimeZoneInfo zone)
    {
        var midnight = day.ToDateTime(TimeOnly.MinValue);
        return new DateTimeOffset(midnight, zone.GetUtcOffset(midnight));
    }
}
