/*
 * Maps a bool to Visibility the opposite way to the usual converter: true collapses the element
 * and false makes it visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.Aurora.Controls.Converters;

[ValueConversion(typeof(bool), typeof(Visibility))]
public sealed class InverseBooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool val;

        if (value is bool boolVal)
        {
            val = boolVal;
        }
        else
        {
            // Input that is not a bool, including null, yields UnsetValue, so the binding falls
            // back instead of picking a visibility.
            return DependencyProperty.UnsetValue;
        }

        if (val == true)
        {
            return Visibility.Collapsed;
        }

        return Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
