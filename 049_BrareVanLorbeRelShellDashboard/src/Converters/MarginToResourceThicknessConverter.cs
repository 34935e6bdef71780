/*
 * Converts a Margin of resource key strings into a thickness by passing its five values to
 * ThicknessFromResourcesExtension and returning what ProvideValue yields. Values that are not a
 * Margin pass through unchanged; converting back throws.
 */
using System;
using System.Windows.Data;
using BrareVan.LorbeRel.Shell.Dashboard.Configuration;
using BrareVan.UI.Aurora.Controls;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.LorbeRel.Shell.Dashboard.Converters;

internal class MarginToResourceThicknessConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        if (value is not Margin margin)
        {
            return value;
        }

        // ProvideValue is called with no service provider.
        return new ThicknessFromResourcesExtension
        {
            All = margin.All,
            Bottom = margin.Bottom,
            Left = margin.Left,
            Right = margin.Right,
            Top = margin.Top
        }.ProvideValue(null!);
    }

    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
