/*
 * Turns a bound full file name into its extension for display, and cuts long extensions short with
 * a trailing "...".
 */
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class FullFileNameToExtensionConverter : IValueConverter
{
    private const int MaxExtensionLenght = 10;
    private const string TrimPostfix = "...";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var extension = value.ToStringOrEmpty().ToExtensionSafe();

        if (extension.Length > MaxExtensionLenght)
        {
            // Keeps MaxExtensionLenght + 1 characters. For example, a 13-character extension keeps
            // its first 11 characters and gains "...", giving 14 in all.
            extension = extension.Substring(0, MaxExtensionLenght + 1) + TrimPostfix;
        }

        return extension;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
