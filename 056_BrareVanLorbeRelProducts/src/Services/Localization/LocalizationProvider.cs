/*
 * Turns the stored culture setting, or the default language when none is stored, into an
 * upper-case locale code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core.Utils;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Localization;

namespace BrareVan.LorbeRel.Products.Services.Localization;

internal class LocalizationProvider : ILocalizationProvider
{
    private static readonly CultureInfo _defaultCulture =
        new(LocalizationLanguage.Default.GetDescription());
    /// <summary>
    /// Languages whose result keeps the full culture name, matched case-insensitively.
    /// </summary>
    private static readonly HashSet<string> _specialCultures = new(StringComparer.OrdinalIgnoreCase)
    {
        "ja",
        "pt",
        "zh"
    };

    private readonly ISettings _settings;

    public LocalizationProvider(ISettings settings)
    {
        _settings = settings.Create("local".ToSettingsKey(), ConfigurationSectionConstants.App.ToSettingsPrefix());
    }

    public async Task<string> GetUserLocale()
    {
        var storedValue = await _settings.Get<string?>(SettingKeys.LocalizationCulture);

        // Null, empty or whitespace values fall back to the default culture.
        var culture = !string.IsNullOrWhiteSpace(storedValue)
            ? new CultureInfo(storedValue)
            : _defaultCulture;

        var culturalInformation = culture.TwoLetterISOLanguageName;
        // Example: "pt-BR" yields "PT-BR" and "de-DE" yields "DE"; a neutral culture such as "zh"
        // has no region part, so it yields "ZH".
        return _specialCultures.Contains(culturalInformation)
            ? culture.Name.ToUpperInvariant()
            : culturalInformation.ToUpperInvariant();
    }
}
