/*
 * Reads and writes the process-wide default UI culture, which TranslationManager sets when the
 * language changes.
 */
using System.Globalization;

namespace BrareVan.UI.Localization;

public static class AppCultureProvider
{
    public static CultureInfo Culture
    {
        get => CultureInfo.DefaultThreadCurrentUICulture;
        set => CultureInfo.DefaultThreadCurrentUICulture = value;
    }
}
