/*
 * Formats the first bound value as a format string, with the remaining values as its arguments.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class TranslatedFormatConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || values.Length < 1 || values[0] is not string format)
        {
            return string.Empty;
        }

        // Everything after index 0 becomes the arguments; for example, ["{0} of {1}", 3, 5] gives
        // "3 of 5" in the converter culture.
        var args = values[1..];

        return string.Format(culture, format, args);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
