/*
 * Produces the title and body for a family alert, either from localized templates filled with the
 * member name, the device name and the local occurrence time, or from the default texts the alert
 * carried.
 */
using System;
using System.Globalization;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Family.Alerts;

internal sealed record FamilyAlertText(string Title, string Body)
{
    /// <summary>
    /// "g" is the culture's short date plus short time pattern.
    /// </summary>
    private const string DateFormat = "g";

    public static FamilyAlertText? Translate(FamilyAlert alert, TimeZoneInfo zone, CultureInfo culture)
    {
        var keys = FamilyAlert.FindTextKeys(alert.Type);
        // Returns null if the alert type has no text keys or the alert has no time.
        if (keys is not { } pair || alert.OccurredAt is not { } time)
        {
            return null;
        }

        var values = new object[]
        {
            alert.MemberName,
            alert.DeviceName ?? string.Empty,
            TimeZoneInfo.ConvertTime(time, zone).ToString(DateFormat, culture)
        };

        return new FamilyAlertText(pair.Title.GetEnumFormattedValue(values),
                                   pair.Body.GetEnumFormattedValue(values));
    }

    public static FamilyAlertText? FromMessage(FamilyAlert alert)
    {
        // Both default texts must be non-empty; a null text fails the length pattern.
        return alert is { DefaultTitle.Length: > 0, DefaultBody.Length: > 0 }
                   ? new FamilyAlertText(alert.DefaultTitle, alert.DefaultBody)
                   : null;
    }
}
