/*
 * WPF value converter that yields whether a bound int is greater than zero, for one-way bindings
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters
{
    public class PositiveIntegerToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-int value, including null, gives DependencyProperty.UnsetValue, so the
            // binding uses its fallback.
            if (value is not int)
            {
                return DependencyProperty.UnsetValue;
            }

            // For example 3 gives true, while 0 and -1 give false.
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing a value back to the int is not supported, so bindings using this converter
            // must not be TwoWay.
            throw new NotSupportedException();
        }
    }
}
