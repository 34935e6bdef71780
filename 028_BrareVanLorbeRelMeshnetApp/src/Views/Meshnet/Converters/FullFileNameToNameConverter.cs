/*
 * Maps a bound full file name to its name without the extension. The value goes through the same
 * string conversion the extension and icon converters use.
 */
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class FullFileNameToNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value.ToStringOrEmpty().ToFileNameWithoutExtensionSafe();

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
