/*
 * Builds an asset card's automation name from four bound values: title, count caption format,
 * verified count and an optional pending status.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Monitor.Views.Converters;

internal class MonitorAssetCardAutomationNameConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Needs exactly four values, with the first three of these types; any other shape yields
        // an empty string. E.g. "Email", "{0} monitored", 2 and null give "Email: 2 monitored".
        if (values is [string titleText, string countCaptionFormat, int verifiedCount, var pendingStatus])
        {
            var presentationString = $"{titleText}: {string.Format(culture, countCaptionFormat, verifiedCount)}";

            // A status that is not a string, or is whitespace, is dropped; "1 pending" would give
            // "Email: 2 monitored, 1 pending".
            if (pendingStatus is string {} statusString && !string.IsNullOrWhiteSpace(statusString))
            {
                return $"{presentationString}, {statusString}";
            }
            return presentationString;
        }
        return string.Empty;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
