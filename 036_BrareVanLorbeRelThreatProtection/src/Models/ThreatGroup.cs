/*
 * Resolves group text from resource strings on every property read, using the app culture or else
 * the current culture.
 */
using System.Globalization;
using BrareVan.UI.Localization;
using Date = LorbeRel.Resources.Properties.Translations;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public sealed record ThreatGroup(string TranslationKey)
{
    /// <summary>
    /// A key with no resource is shown as is.
    /// </summary>
    public string Heading => Translate(TranslationKey) ?? TranslationKey;
    /// <summary>
    /// Only the quarantined malware key gets a disclaimer, which starts with ". "; if its tooltip
    /// is missing, the result is just ". ".
    /// </summary>
    public string Disclaimer => TranslationKey switch
    {
        "ProtectionActivityGroupQuarantinedMalware" => $". {Translate("ProtectionActivityGroupQuarantinedMalwareTooltip")}",
        _ => string.Empty
    };

    /// <summary>
    /// Returns empty text instead of the record's generated member listing.
    /// </summary>
    public override string ToString() => string.Empty;
    private static string? Translate(string key) => Date.ResourceManager.GetString(key, AppCultureProvider.Culture ?? CultureInfo.CurrentCulture);
}
