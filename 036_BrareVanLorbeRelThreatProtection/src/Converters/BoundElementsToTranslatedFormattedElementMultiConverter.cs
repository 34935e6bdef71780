/*
 * Fills a composite format string taken from the bound value at FormatIndex (0 unless set) with
 * the other bound values, which become {0}, {1} and so on in order; with fewer than two values, or
 * a non-string at that index, the values array is returned unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

internal class BoundElementsToTranslatedFormattedElementMultiConverter : IMultiValueConverter
{
    public int FormatIndex { get; set; }

    public object Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Length > 1 && values[FormatIndex] is string format)
        {
            return string.Format(format, values.Where(x => x != format).ToArray());
        }

        return values;
    }

    public object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
