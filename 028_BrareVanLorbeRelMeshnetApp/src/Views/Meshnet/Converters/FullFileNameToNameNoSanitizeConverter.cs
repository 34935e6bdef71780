/*
 * A one-way binding converter that turns any bound value into text and passes it through
 * ToFileNameWithoutExtension for display.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class FullFileNameToNameNoSanitizeConverter : IValueConverter
{
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        return value.ToStringOrEmpty().ToFileNameWithoutExtension();
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Converting back always throws, so this converter works only in one-way bindings.
        throw new NotImplementedException();
    }
}
