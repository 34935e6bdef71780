/*
 * Turns a DateTime into a localized relative age, measured against the current UTC time: just now,
 * minutes, hours, days, weeks, months or years. Any other value passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Resources;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.Converters;

public class DateToAgeConverter : IValueConverter
{
    /// <summary>
    /// The month length is this year length divided by twelve, so month and year counts use the
    /// same average.
    /// </summary>
    public const double DaysInAYear = 365.24;
    public const double DaysInAMonth = 30.436666666666667;
    public const double EpsilonError = 0.001;
    
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DateTime valueDateTime)
        {
            return value;
        }
        
        var notificationDateTimeUtc = valueDateTime.ToUniversalTime();
        var nowUtc = DateTime.UtcNow;
        
        var timeSpan = nowUtc - notificationDateTimeUtc;

        if (timeSpan.TotalMinutes < 1)
        {
            return TranslationKeys.NotifyDropTimeJustNow.GetEnumValue();
        }
        if (timeSpan.TotalHours < 1)
        {
            // Below an hour the Minutes component equals the whole elapsed minutes, so 90 seconds
            // shows as 1.
            return TranslationKeys.NotifyDropTimeMinute.GetEnumFormattedValue(timeSpan.Minutes);
        }
        if (timeSpan.TotalHours < 24)
        {
            return TranslationKeys.NotifyDropTimeHour.GetEnumFormattedValue(timeSpan.Hours);
        }

        // From one day on, the count is the difference between UTC calendar dates, not whole
        // 24-hour blocks.
        var days = (nowUtc.Date - notificationDateTimeUtc.Date).Days;

        if (days < 14)
        {
            return TranslationKeys.NotifyDropTimeDay.GetEnumFormattedValue(timeSpan.Days);
        }
        if (days < 31)
        {
            return TranslationKeys.NotifyDropTimeWeek.GetEnumFormattedValue(timeSpan.Days / 7);
        }
        if (days < DaysInAYear)
        {
            // The epsilon lifts a quotient lying within 0.001 below a whole month before
            // truncation; 45 days gives 45 / 30.437 ≈ 1.48, which truncates to 1 month.
            var months = (int)(days / DaysInAMonth + EpsilonError);
            return TranslationKeys.NotifyDropTimeMonth.GetEnumFormattedValue(months);
        }
        return TranslationKeys.NotifyDropTimeYear.GetEnumFormattedValue((int)(days / DaysInAYear));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
