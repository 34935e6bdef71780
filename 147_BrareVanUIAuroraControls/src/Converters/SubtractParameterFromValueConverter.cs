/*
 * One-way converter that subtracts a numeric parameter from a double binding value; a non-double
 * value gives 0, and a parameter that can't be parsed leaves the value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.UI.Aurora.Controls.Converters;

public sealed class SubtractParameterFromValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not double number)
        {
            return 0;
        }

        // The parameter is parsed with the current culture, not the culture argument. Example:
        // value 120.0 with parameter "20" gives 100.0.
        return double.TryParse(parameter?.ToString(), out double subtractValue) ? number - subtractValue : number;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
