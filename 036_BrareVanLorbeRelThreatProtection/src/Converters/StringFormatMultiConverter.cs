/*
 * Multi-binding converter that treats the first bound value as a composite format string and the
 * remaining values as its arguments.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <inheritdoc/>
internal class StringFormatMultiConverter : IMultiValueConverter
{
    /// <inheritdoc/>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Any unset source, or no values at all, yields an empty string, so nothing is formatted
        // until every binding has a value.
        if (values.Any(x => x == DependencyProperty.UnsetValue) || values.Length == 0)
        {
            return string.Empty;
        }

        // A null format becomes empty, so values {"{0} of {1}", 3, 5} give "3 of 5".
        var format = values[0]?.ToString() ?? string.Empty;
        var args = values.Skip(1);
        return string.Format(format, args.ToArray());
    }

    /// <inheritdoc/>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
