/*
 * Gives the file name without its extension for one-way binding; ConvertBack throws.
 */
using System;
using System.Globalization;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters
{
    internal class FullFileNameToNameConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToStringOrEmpty().ToFileNameWithoutExtensionSafe();
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        
    }
}
