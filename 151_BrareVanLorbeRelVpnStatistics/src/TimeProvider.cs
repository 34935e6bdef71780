/*
 * Supplies the current local time, the local time zone and the culture's first day of week, behind
 * ITimeProvider so callers read time through one place.
 */
using System;
using System.Globalization;
using BrareVan.LorbeRel.Vpn.Statistics.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Statistics;

internal class TimeProvider: ITimeProvider
{
    public DateTime GetDateTimeNow => DateTime.Now;

    public TimeZoneInfo GetTimeZone => TimeZoneInfo.Local;

    public DayOfWeek GetStartDayOfWeek()
    {
        var dateTimeFormatInfo = CultureInfo.CurrentCulture;
        // Clearing cached culture data and building a new CultureInfo from the name makes a
        // changed user setting for the first weekday show up without restarting.
        dateTimeFormatInfo.ClearCachedData();
        return new CultureInfo(dateTimeFormatInfo.Name).DateTimeFormat.FirstDayOfWeek;
    }
}
