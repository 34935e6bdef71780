/*
 * Scales only the left side of a Thickness parameter by an int binding value. For example, value 3
 * with parameter (10,2,0,2) gives (30,2,0,2). A string parameter from XAML, or a non-int value,
 * gives a zero Thickness.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace BrareVan.LorbeRel.Notifications.Shared.Converters;

public class LeftMarginMultiplierConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is int intValue)
        {
            if (parameter is Thickness margin)
            {
                return new Thickness(margin.Left * intValue, margin.Top, margin.Right, margin.Bottom);
            }
        }
        return new Thickness(0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
