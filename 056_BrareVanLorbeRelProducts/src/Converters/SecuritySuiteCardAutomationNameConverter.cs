/*
 * Combines up to four bound strings into one comma-separated automation name for a card: feature
 * status, data breach alert text, and a last-check date with an optional label. Blank pieces are
 * skipped, so no empty separators appear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Products.Converters;

internal class SecuritySuiteCardAutomationNameConverter : IMultiValueConverter
{
    public object Convert(object[] values,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
    {
        // As turns an index past the end of the array or a non-string binding value into an empty
        // string, so a missing binding acts like blank text.
        var featureStatus = As(values, 0);
        var dataBreachAlertText = As(values, 1);
        var lastCheckDateLabel = As(values, 2);
        var lastCheckDateText = As(values, 3);

        var parts = new List<string>(capacity: 3);
        AddIfPresent(parts, featureStatus);
        AddIfPresent(parts, dataBreachAlertText);
        // The label is used only together with a date. For example, "Protected", "", "Last check",
        // "2 days ago" gives "Protected, Last check: 2 days ago"; with a blank label it gives
        // "Protected, 2 days ago"; with a blank date the label is dropped.
        if (!string.IsNullOrWhiteSpace(lastCheckDateText))
        {
            parts.Add(string.IsNullOrWhiteSpace(lastCheckDateLabel)
                ? lastCheckDateText!
                : $"{lastCheckDateLabel}: {lastCheckDateText}");
        }

        return string.Join(", ", parts);
    }

    public object[] ConvertBack(object value,
                                Type[] targetTypes,
                                object parameter,
                                CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    private static string As(object[] values,
                             int index)
    {
        return (index < values.Length ? values[index] as string : null) ?? string.Empty;
    }

    private static void AddIfPresent(List<string> parts,
                                     string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            parts.Add(value!);
        }
    }
}
