/*
 * Formats a duration as translated hour, minute and second parts joined by spaces, choosing the
 * singular or plural key for each count.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class TimeSpanExtensions
{
    public static string ConvertToTimeText(this TimeSpan value)
    {
        var parts = new List<string>();

        // Hours come from TotalHours, so whole days fold into them: 1 day, 2 hours and 5 seconds
        // gives 26 hours and 5 seconds, and the minutes part is skipped at zero.
        var hours = (int)Math.Floor(value.TotalHours);
        if (hours > 0)
        {
            var hoursTranslationKey = hours == 1
                ? ThreatProtectionTranslationKeys.AVTimeHour
                : ThreatProtectionTranslationKeys.AVTimeHours;
            parts.Add(string.Format(hoursTranslationKey.GetEnumValue(), hours));
        }

        if (value.Minutes > 0)
        {
            var minutesTranslationKey = value.Minutes == 1
                ? ThreatProtectionTranslationKeys.AVTimeMinute
                : ThreatProtectionTranslationKeys.AVTimeMinutes;
            parts.Add(string.Format(minutesTranslationKey.GetEnumValue(), value.Minutes));
        }

        if (value.Seconds > 0)
        {
            var secondsTranslationKey = value.Seconds == 1
                ? ThreatProtectionTranslationKeys.AVTimeSecond
                : ThreatProtectionTranslationKeys.AVTimeSeconds;
            parts.Add(string.Format(secondsTranslationKey.GetEnumValue(), value.Seconds));
        }

        // A zero or negative duration, or one under a second, yields an empty string; milliseconds
        // are never shown.
        return string.Join(" ", parts);
    }
}
