using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.TelriRen.Shared.Localization;
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen.Helpers;

/// <summary>
/// Shows a translation key as its text in the current language; no key gives no text.
/// </summary>
public class TranslationKeyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is TranslationKeys key ? TranslationManagerProvider.GetSingletonManager().Translate(key) : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
