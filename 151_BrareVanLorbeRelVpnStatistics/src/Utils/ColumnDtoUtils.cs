/*
 * Builds the seven column descriptors for the weekly chart, ordered from the culture's week start.
 * Each column gets a localized label, is selected when it is today's weekday, and has a tooltip
 * heading naming the weekday, month and day number of that day's date in the current week. For a
 * Monday week start on a Wednesday, the columns run Monday to Sunday with Wednesday selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BrareVan.LorbeRel.Vpn.Statistics.Data;
using BrareVan.LorbeRel.Vpn.Statistics.Extensions;
using BrareVan.LorbeRel.Vpn.Statistics.Translations;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Vpn.Statistics.Utils;

internal static class ColumnDtoUtils
{
    /// <summary>
    /// Creates a column for every day of the week starting from <paramref name="weekStart" />.
    /// </summary>
    public static ObservableCollection<ColumnDto> CreateAllColumns(DayOfWeek weekStart,
        DateTime now)
    {
        return new ObservableCollection<ColumnDto>(weekStart.GetWeekDaysFrom()
            .Select(x => new ColumnDto(
                Label: TranslationKeysUtils.GetLabelTranslationKey(x).GetEnumValue(),
                IsSelected: x == now.DayOfWeek,
                TooltipHeading: GetTooltipHeading(x, weekStart, now)
            )));
    }

    /// <summary>
    /// The day's calendar date comes from GetDateForDayOfWeek, so month and day match the week
    /// containing now; the format receives weekday name, month name and day number in that order.
    /// </summary>
    private static string GetTooltipHeading(DayOfWeek currentColumnDayOfWeek, DayOfWeek weekStart, DateTime now)
    {
        var date = currentColumnDayOfWeek.GetDateForDayOfWeek(weekStart, now);
        return string.Format(StatisticsTranslationKeys.VpnStatsTooltipHeadingFormat.GetEnumValue(),
            TranslationKeysUtils.GetTooltipHeadingDayOfWeekTranslationKey(currentColumnDayOfWeek).GetEnumValue(),
            TranslationKeysUtils.GetTooltipHeadingMonthTranslationKey(date.Month).GetEnumValue(),
            date.Day);
    }
}
