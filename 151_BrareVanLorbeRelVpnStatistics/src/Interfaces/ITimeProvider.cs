namespace BrareVan.LorbeRel.Vpn.Statistics.Interfaces;

/// <summary>
/// Represents a time provider interface.
/// </summary>                                 
internal interface ITimeProvider
{
    /// <summary>
    /// Gets a value indicating the current date and time.
    /// </summary>
    DateTime GetDateTimeNow { get; }

    /// <summary>
    /// Gets the time zone information for the provider.
    /// </summary>
    TimeZoneInfo GetTimeZone { get; }

    /// <summary>
    /// Gets the start day of the week.
    /// </summary>
    /// <returns>The start day of the week.</returns>
    DayOfWeek GetStartDayOfWeek();
}
