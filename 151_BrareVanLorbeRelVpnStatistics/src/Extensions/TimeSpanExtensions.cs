namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System;

/// <summary>
/// Provides an extension method for the TimeSpan class.
/// </summary>
internal static class TimeSpanExtensions
{
    /// <summary>
    /// Rounds the TimeSpan to the closest whole hour.
    /// </summary>
    /// <param name="time">TimeSpan to round.</param>
    /// <returns>Rounded hours.</returns>
    public static int RoundToClosestHour(this TimeSpan time) => (int)Math.Round(time.TotalHours);
}
