/*
 * Shows an element only when its bound value has visible text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public sealed class TextToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every value is checked through ToString, so the number 0 becomes "0" and is Visible.
            // Null, empty or whitespace text collapses the element.
            return string.IsNullOrWhiteSpace(value?.ToString())
                 ? Visibility.Collapsed
                 : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
