/*
 * Turns a file name into its extension text for one-way binding, shortening long extensions with a
 * trailing "...". ConvertBack throws.
 */
using System;
using System.Globalization;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters
{
    internal class FullFileNameToExtensionConverter : System.Windows.Data.IValueConverter
    {
        private const int MaxExtensionLenght = 10;
        private const string TrimPostfix = "...";
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var extension = value.ToStringOrEmpty().ToExtensionSafe();
            if (extension.Length > MaxExtensionLenght)
            {
                // Because the length is at least 11 here, the substring never runs past the end.
                // For example, a 12-character extension keeps its first 11 characters and then
                // gains "...".
                extension = extension.Substring(0, MaxExtensionLenght + 1) + TrimPostfix;
            }
            return extension;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        
    }
}
