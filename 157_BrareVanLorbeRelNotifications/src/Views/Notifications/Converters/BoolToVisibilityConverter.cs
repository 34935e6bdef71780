/*
 * One-way converter mapping a boxed true to Visible and anything else to Collapsed.
 */
#nullable enable

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Notifications.Views.Notifications.Converters;

internal class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null, non-bool values and false all give Collapsed, so the element takes no layout
        // space.
        return value is bool boolean && boolean ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
