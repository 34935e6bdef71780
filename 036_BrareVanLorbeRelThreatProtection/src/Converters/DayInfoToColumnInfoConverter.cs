/*
 * Builds the description of one bar-chart column from three bound values: a column identifier, a
 * reference day and a day to compare against. The column's weekday is found by offsetting the
 * reference day by the identifier. That weekday is then paired with its two translation keys and a
 * flag saying whether it equals the compared day. A wrong count or wrong types give
 * DependencyProperty.UnsetValue, so the binding uses its fallback instead of a ColumnInfo.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

internal class DayInfoToColumnInfoConverter : IMultiValueConverter
{
    public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values is not { Length: 3 } || values[0] is not ColumnIdentifier { } columnIdentifier ||
            values[1] is not DayOfWeek currentDay ||
            values[2] is not DayOfWeek dayToCheck)
        {
            return DependencyProperty.UnsetValue;
        }

        // The identifier's integer value is added to the reference day modulo 7, so Friday (5)
        // with column 3 gives (5 + 3) % 7 = 1, Monday.
        var day = (DayOfWeek)(((int)currentDay + (int)columnIdentifier) % 7);

        // Each weekday maps to a short label key and a separate automation name key; any value
        // outside 0 to 6, such as one from a negative sum, reaches the throwing arm.
        var (labelKey, autoNameKey) = day switch
        {
            DayOfWeek.Sunday    => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Sunday,    ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Sunday),
            DayOfWeek.Monday    => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Monday,    ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Monday),
            DayOfWeek.Tuesday   => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Tuesday,   ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Tuesday),
            DayOfWeek.Wednesday => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Wednesday, ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Wednesday),
            DayOfWeek.Thursday  => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Thursday,  ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Thursday),
            DayOfWeek.Friday    => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Friday,    ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Friday),
            DayOfWeek.Saturday  => (ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_Day_Saturday,  ThreatProtectionTranslationKeys.ThreatProtection_Statistics_Chart_DayOfWeek_Saturday),
            _                   => throw new ArgumentOutOfRangeException()
        };

        return new ColumnInfo(
            day,
            day == dayToCheck,
            labelKey,
            autoNameKey
        );
    }

    public object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
        throw new NotImplementedException();

    /// <summary>
    /// IsToday is true only when the computed day equals the third bound value.
    /// </summary>
    public record ColumnInfo(
        DayOfWeek Day,
        bool IsToday,
        ThreatProtectionTranslationKeys LabelKey,
        ThreatProtectionTranslationKeys AutomationNameKey);
}
