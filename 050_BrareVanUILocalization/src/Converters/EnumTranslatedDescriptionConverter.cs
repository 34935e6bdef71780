/*
 * One-way binding converter that shows an enum value as its translated text; the bound value must
 * be an Enum, and converting back yields an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.UI.Localization.Converters;

public class EnumTranslatedDescriptionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => ((Enum)value).Translate();

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => string.Empty;
}
