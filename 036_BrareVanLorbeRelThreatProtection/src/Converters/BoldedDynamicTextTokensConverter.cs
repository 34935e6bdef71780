/*
 * Splits a template string into a list of plain and bold text tokens for display. values[0] is the
 * template, and each {n} placeholder becomes a bold token holding values[n + 1]; the text between
 * placeholders is kept as plain tokens.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;
using RalsaFen.Controls.Controls.DynamicContent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

public class BoldedDynamicTextTokensConverter : IMultiValueConverter
{
    private static readonly Regex _numberInACurly = new(@"\{(\d+)\}");

    public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values == null || values.Length < 2 || values![0] == null)
        {
            return null;
        }

        var template = values[0]!.ToString();
        var dynamicTextTokens = new ObservableCollection<TextToken>();

        var lastIndex = 0;
        // Example: "Found {0} in {1}" with values [template, "3", "C:"] yields plain "Found ",
        // bold "3", plain " in ", bold "C:".
        foreach (Match match in _numberInACurly.Matches(template!))
        {
            if (match.Index > lastIndex)
            {
                var plainText = template!.Substring(lastIndex, match.Index - lastIndex);
                dynamicTextTokens.Add(new PlainTextToken { Text = plainText, StartIndex = 0, EndIndex = 0 });
            }

            // A placeholder whose index has no matching value is dropped, but lastIndex still
            // moves past it; a null value becomes an empty bold token.
            if (int.TryParse(match.Groups[1].Value, out var paramIndex) && paramIndex + 1 < values.Length)
            {
                var boldText = values[paramIndex + 1]?.ToString() ?? string.Empty;
                dynamicTextTokens.Add(new BoldTextToken { Text = boldText, StartIndex = 0, EndIndex = 0 });
            }

            lastIndex = match.Index + match.Length;
        }

        if (lastIndex < template!.Length)
        {
            var plainTextEnd = template.Substring(lastIndex);
            dynamicTextTokens.Add(new PlainTextToken { Text = plainTextEnd, StartIndex = 0, EndIndex = 0 });
        }

        return dynamicTextTokens;
    }

    public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
