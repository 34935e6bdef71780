/*
 * Holds security-related settings bound from configuration. Where a ConfigurationKeyName attribute
 * is present, its key replaces the property name. Each URL defaults to a resource constant except
 * ChangePasswordUrl, which starts empty.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Options.Localized;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Security.UI.Models;

public class SecuritySettings
{
    [ConfigurationKeyName("lorbeRel_privacyPolicy")]
    public LocalizedJsonString LorbeRelPrivacyPolicyUrl { get; set; } = new(ConstResources.LorbeRelPrivacyPolicyUrl);

    [ConfigurationKeyName("lorbeRel_termsOfService")]
    public LocalizedJsonString LorbeRelTermsOfServiceUrlLocalized { get; set; } = new(ConstResources.LorbeRelTermsOfServiceLocalizedUrl);

    public string SmartBearPrivacyUrl { get; set; } = ConstResources.SmartBearPrivacyUrl;

    public string BrazePrivacyUrl { get; set; } = ConstResources.BrazePrivacyUrl;

    public string MozillaPrivacyUrl { get; set; } = ConstResources.MozillaPrivacyUrl;

    public string NotificationPreferencesUrl { get; set; } = ConstResources.NotificationPreferencesUrl;

    public string ChangePasswordUrl { get; set; } = string.Empty;

    /// <summary>
    /// Read through AdvertisingVisible. When false, ResolveConsent ignores the advertising toggle
    /// and picks only SelectAll or NecessityOnly.
    /// </summary>
    [ConfigurationKeyName("LorbeRel:BrazeEnabled")]
    public bool BrazeEnabled { get; set; }

    [ConfigurationKeyName("LorbeRel:UsRegulationDataConsentCountries")]
    public string UsRegulationDataConsentCountries { get; set; } = string.Empty;
}
