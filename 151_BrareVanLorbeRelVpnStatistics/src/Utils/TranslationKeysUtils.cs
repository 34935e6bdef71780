namespace BrareVan.LorbeRel.Vpn.Statistics.Utils;

using System;
using BrareVan.LorbeRel.Vpn.Statistics.Translations;

/// <summary>
/// Utility class used to get translations keys for translations
/// used in vpn statistics view.
/// </summary>
internal static class TranslationKeysUtils
{
    /// <summary>
    /// Gets translation key for weekday abbreviation.
    /// </summary>
    /// <param name="weekStart">First day of the week.</param>
    /// <returns>Translation key.</returns>
    /// <exception cref="NotImplementedException">If week day name is not a valid enum.</exception>
    public static StatisticsTranslationKeys GetLabelTranslationKey(this DayOfWeek weekStart)
        => weekStart switch
        {
            DayOfWeek.Sunday => StatisticsTranslationKeys.VpnStatsSundayAbbreviation,
            DayOfWeek.Monday => StatisticsTranslationKeys.VpnStatsMondayAbbreviation,
            DayOfWeek.Tuesday => StatisticsTranslationKeys.VpnStatsTuesdayAbbreviation,
            DayOfWeek.Wednesday => StatisticsTranslationKeys.VpnStatsWednesdayAbbreviation,
            DayOfWeek.Thursday => StatisticsTranslationKeys.VpnStatsThursdayAbbreviation,
            DayOfWeek.Friday => StatisticsTranslationKeys.VpnStatsFridayAbbreviation,
            DayOfWeek.Saturday => StatisticsTranslationKeys.VpnStatsSaturdayAbbreviation,
            _ => throw new NotImplementedException(),
        };

    /// <summary>
    /// Gets translation key for day of the week in tooltip heading.
    /// </summary>
    /// <param name="weekStart">Day of the week.</param>
    /// <returns>Translation key.</returns>
    /// <exception cref="NotImplementedException">If week day name is not a valid enum.</exception>
    public static StatisticsTranslationKeys GetTooltipHeadingDayOfWeekTranslationKey(this DayOfWeek weekStart)
        => weekStart switch
        {
            DayOfWeek.Sunday => StatisticsTranslationKeys.VpnStatsTooltipHeadingSundayDayOfWeek,
            DayOfWeek.Monday => StatisticsTranslationKeys.VpnStatsTooltipHeadingMondayDayOfWeek,
            DayOfWeek.Tuesday => StatisticsTranslationKeys.VpnStatsTooltipHeadingTuesdayDayOfWeek,
            DayOfWeek.Wednesday => StatisticsTranslationKeys.VpnStatsTooltipHeadingWednesdayDayOfWeek,
            DayOfWeek.Thursday => StatisticsTranslationKeys.VpnStatsTooltipHeadingThursdayDayOfWeek,
            DayOfWeek.Friday => StatisticsTranslationKeys.VpnStatsTooltipHeadingFridayDayOfWeek,
            DayOfWeek.Saturday => StatisticsTranslationKeys.VpnStatsTooltipHeadingSaturdayDayOfWeek,
            _ => throw new NotImplementedException(),
        };

    /// <summary>
    /// Gets translation key for tooltip day of month.
    /// </summary>
    /// <param name="nthMonth">Nth month.</param>
    /// <returns>Translation key.</returns>
    /// <exception cref="NotImplementedException">If month index is not valid.</exception>
    public static StatisticsTranslationKeys GetTooltipHeadingMonthTranslationKey(this int nthMonth)
        => nthMonth switch
        {
            1 => StatisticsTranslationKeys.VpnStatsTooltipHeadingJanuaryAbbreviation,
            2 => StatisticsTranslationKeys.VpnStatsTooltipHeadingFebruaryAbbreviation,
            3 => StatisticsTranslationKeys.VpnStatsTooltipHeadingMarchAbbreviation,
            4 => StatisticsTranslationKeys.VpnStatsTooltipHeadingAprilAbbreviation,
            5 => StatisticsTranslationKeys.VpnStatsTooltipHeadingMayAbbreviation,
            6 => StatisticsTranslationKeys.VpnStatsTooltipHeadingJuneAbbreviation,
            7 => StatisticsTranslationKeys.VpnStatsTooltipHeadingJulyAbbreviation,
            8 => StatisticsTranslationKeys.VpnStatsTooltipHeadingAugustAbbreviation,
            9 => StatisticsTranslationKeys.VpnStatsTooltipHeadingSeptemberAbbreviation,
            10 => StatisticsTranslationKeys.VpnStatsTooltipHeadingOctoberAbbreviation,
            11 => StatisticsTranslationKeys.VpnStatsTooltipHeadingNovemberAbbreviation,
            12 => StatisticsTranslationKeys.VpnStatsTooltipHeadingDecemberAbbreviation,
            _ => throw new NotImplementedException(),
        };
}
