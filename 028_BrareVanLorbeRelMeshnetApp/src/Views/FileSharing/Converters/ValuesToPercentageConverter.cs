/*
 * Turns a total and a current count into a percentage; for example, total 200 and current 50 give
 * 25.0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class ValuesToPercentageConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length != 2)
        {
            return DependencyProperty.UnsetValue;
        }

        // Both values must be boxed longs, with the total first; a total of zero or less yields 0
        // instead of dividing.
        var total = (long)values[0];
        var current = (long)values[1];

        return total <= 0
            ? 0d
            : (current * 100d) / total;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
