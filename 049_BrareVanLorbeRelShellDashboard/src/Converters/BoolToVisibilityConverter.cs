/*
 * Shows an element only when the bound value is the boolean true; false, null and non-boolean
 * values collapse it so it takes no layout space. Conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Shell.Dashboard.Converters;

internal class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        return value is bool boolean && boolean ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
