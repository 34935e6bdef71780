using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Localization;
using BrareVan.UI.Localization;
using STranslatedStringParser = LorbeRel.Resources.Properties.Translations;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// WPF IValueConverter, which converts forward direction: datetime to string.
/// Menu item stats tooltip uses this.
/// </summary>
[ValueConversion(typeof(DateTime), typeof(string))]
public sealed class DetectedAtToStringConverter : IValueConverter
{
    /// <summary>
    /// Six is the largest day difference that still shows a weekday name; from seven days back the
    /// short date is shown, so a label never names a weekday that recurs within the span.
    /// </summary>
    private const int OldestWeekdayNameDay = 6;

    /// <summary>
    /// Returns the calendar date treated as today; the day difference below compares it with the
    /// detection date.
    /// </summary>
    private readonly Func<DateTime> _today;

    private readonly Func<CultureInfo> _formatCulture;

    private readonly Func<CultureInfo> _appCulture;

    /// <summary>
    /// Initializes a new instance of the <see cref="DetectedAtToStringConverter"/> class with test dependencies.
    /// </summary>
    /// <param name="today">Calendar date used as "today" for relative labels.</param>
    /// <param name="formatCulture">Culture for time and custom date format strings.</param>
    /// <param name="appCulture">Culture for translated weekday and yesterday text.</param>
    public DetectedAtToStringConverter(
        Func<DateTime> today,
        Func<CultureInfo> formatCulture,
        Func<CultureInfo> appCulture)
    {
        _today = today;
        _formatCulture = formatCulture;
        _appCulture = appCulture;
    }

    /// <summary>
    /// Initializes a new instance with the default dependencies; needed for
    /// .xaml file resource initialization.
    /// </summary>
    public DetectedAtToStringConverter()
        : this(
            () => DateTime.Today,
            () => WindowsUserLocale.Culture,
            GetAppCulture)
    {
    }

    /// <summary>Runs when value passed into the stats tooltip element.</summary>
    /// <param name="value">Value passed into the stats tooltip.</param>
    /// <param name="targetType">Preferred output type (unused).</param>
    /// <param name="parameter">ConverterParameter (unused).</param>
    /// <param name="culture">Culture from binding (unused).</param>
    /// <returns>Converted value string.</returns>
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        if (value is not DateTime localDetectedAt)
        {
            return string.Empty;
        }

        var formatCulture = _formatCulture();
        // The time of day is dropped from the detection value, so 23:59 yesterday and 00:01 today
        // still differ by exactly one day.
        var dayDifference = (_today() - localDetectedAt.Date).Days;
        // A zero or negative difference, which includes future dates, shows the time only; a
        // difference of 3 shows a weekday name; 9 shows the short date.
        return dayDifference switch
        {
            <= 0 => localDetectedAt.ToString("t", formatCulture).ToLower(formatCulture),
            1 => Yesterday(),
            > 1 and <= OldestWeekdayNameDay => WeekdayName(localDetectedAt.DayOfWeek),
            _ => localDetectedAt.ToString("d", formatCulture),
        };
    }

    /// <summary>Not supported.</summary>
    /// <param name="value">Value passed into the stats tooltip.</param>
    /// <param name="targetType">Preferred output type.</param>
    /// <param name="parameter">ConverterParameter.</param>
    /// <param name="culture">Culture from binding.</param>
    /// <returns>Nothing.</returns>
    /// <exception cref="NotSupportedException">Method is not supported.</exception>
    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private static CultureInfo GetAppCulture()
    {
        // Falls back to the thread culture when no app culture has been set.
        return AppCultureProvider.Culture ?? CultureInfo.CurrentCulture;
    }

    /// <summary>
    /// Any value outside Monday to Saturday maps to the Sunday key.
    /// </summary>
    private static string WeekdayTranslationKey(DayOfWeek day)
    {
        return day switch
        {
            DayOfWeek.Monday => "VpnStatsTooltipHeadingMondayDayOfWeek",
            DayOfWeek.Tuesday => "VpnStatsTooltipHeadingTuesdayDayOfWeek",
            DayOfWeek.Wednesday => "VpnStatsTooltipHeadingWednesdayDayOfWeek",
            DayOfWeek.Thursday => "VpnStatsTooltipHeadingThursdayDayOfWeek",
            DayOfWeek.Friday => "VpnStatsTooltipHeadingFridayDayOfWeek",
            DayOfWeek.Saturday => "VpnStatsTooltipHeadingSaturdayDayOfWeek",
            _ => "VpnStatsTooltipHeadingSundayDayOfWeek",
        };
    }

    /// <summary>
    /// A missing translation falls back to the day name from the app culture.
    /// </summary>
    private string WeekdayName(DayOfWeek day)
    {
        // Prefer app locale translation over OS culture DayNames.
        return STranslatedStringParser.ResourceManager.GetString(
                   WeekdayTranslationKey(day),
                   _appCulture()) ??
               _appCulture().DateTimeFormat.GetDayName(day);
    }

    private string Yesterday()
    {
        // A missing translation falls back to the English literal.
        return STranslatedStringParser.ResourceManager.GetString(
                   "ProtectionActivityDateYesterday",
                   _appCulture()) ??
               "Yesterday";
    }
}
