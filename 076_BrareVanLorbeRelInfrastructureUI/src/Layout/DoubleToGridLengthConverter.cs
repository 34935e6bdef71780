/*
 * Converts between a double and a pixel GridLength for bindings; a non-double source becomes width
 * 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Layout;

public sealed class DoubleToGridLengthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        new GridLength(value is double d ? d : 0);

    /// <summary>
    /// Returns the numeric value whatever its unit, so 2* also gives 2.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is GridLength gl ? gl.Value : 0;
}
