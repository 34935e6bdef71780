/*
 * Builds alternative text for the paused state from four bound values: the paused label, the
 * remaining TimeSpan, and the minute and second abbreviations.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

internal class TimeSpanToPauseAltTextConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Any other count, or any value of the wrong type, returns an empty string instead of
        // throwing.
        if (values.Length != 4 ||
            values[0] is not string pausedText ||
            values[1] is not TimeSpan remaining ||
            values[2] is not string minutesAbbrev ||
            values[3] is not string secondsAbbrev)
        {
            return string.Empty;
        }

        // Joins the paused label, the text obtained from the
        // ThreatProtectionPausedResumesInAltText key and the formatted remaining time, with single
        // spaces between them.
        var sb = new StringBuilder();
        sb.Append(pausedText);
        sb.Append(' ');
        sb.Append(ThreatProtectionTranslationKeys.ThreatProtectionPausedResumesInAltText.GetEnumValue());
        sb.Append(' ');
        sb.Append(remaining.ToPauseAltTextString(minutesAbbrev, secondsAbbrev));

        return sb.ToString();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
