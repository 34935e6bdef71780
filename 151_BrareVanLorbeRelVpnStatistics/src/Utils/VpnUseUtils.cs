namespace BrareVan.LorbeRel.Vpn.Statistics.Utils;

using System;
using BrareVan.LorbeRel.Vpn.Statistics.Const;

/// <summary>
/// Utility class that calculates VPN use.
/// </summary>
internal static class VpnUseUtils
{
    /// <summary>
    /// Returns whole hours per day, rounded and capped at 24. For example, 100 hours over 4 days
    /// gives 25, which is returned as 24.
    /// </summary>
    public static int GetDailyAverage(double totalUse, int daysPassed)
    {
        if (totalUse < 0 || daysPassed < 0)
        {
            throw new ArgumentException($"Received negative negative input: {totalUse}, {daysPassed}");
        }

        // Zero days passed yields 0 rather than a division by zero.
        if (daysPassed == 0)
        {
            return 0;
        }

        var avg = (int)Math.Round(totalUse / daysPassed);

        return avg > TimeConsts.HoursInDay ? TimeConsts.HoursInDay : avg;
    }

    // Due to UX requirement, if prevWeekAverage or thisWeekAverage bigger than 24, calculate difference based on 24
    public static int? GetWeeklyUseDifferencePercentage(double thisWeekAverage, double prevWeekAverage)
    {
        // If both prev and this week are 0 then there is no difference
        if (prevWeekAverage == 0 && thisWeekAverage == 0)
        {
            return 0;
        }

        // If there is no previous week data (e.g. this is first week) avoid division by 0 and return null
        if (prevWeekAverage == 0)
        {
            return null;
        }

        // Both averages are capped at 24 before the ratio, so an average of 30 against 12 gives
        // 100 percent rather than 150.
        thisWeekAverage = thisWeekAverage > TimeConsts.HoursInDay ? TimeConsts.HoursInDay : thisWeekAverage;
        prevWeekAverage = prevWeekAverage > TimeConsts.HoursInDay ? TimeConsts.HoursInDay : prevWeekAverage;

        // The result is relative to the previous week. For example, 6 against 8 gives -25.
        return (int)Math.Round(
            (thisWeekAverage - prevWeekAverage) / prevWeekAverage * 100);
    }
}
