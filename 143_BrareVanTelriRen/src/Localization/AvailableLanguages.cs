using System.Collections.Generic;
using BrareVan.TelriRen.Shared.Localization;

namespace BrareVan.TelriRen.Localization;

/// <summary>
/// The languages the installer's translations come in (Translations.resx and its culture siblings).
/// </summary>
public static class AvailableLanguages
{
    public static IReadOnlyList<TranslationLanguageEntry> Collection { get; } = new[]
    {
        new TranslationLanguageEntry("en-US", "English") { Text = "English" },
    };
}
