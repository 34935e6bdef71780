namespace BrareVan.LorbeRel.Vpn.Statistics.Const;

/// <summary>
/// Provides constants related to time.
/// </summary>
internal static class TimeConsts
{
    /// <summary>
    /// The number of days in a week.
    /// </summary>
    public const int DaysInWeek = 7;

    /// <summary>
    /// The number of hours in a day.
    /// </summary>
    public const int HoursInDay = 24;

    /// <summary>
    /// The number of hours in a week.
    /// </summary>
    public const int HoursInWeek = 7 * 24;
}
