using BrareVan.Infrastructure.Settings.Options.Localized;

namespace BrareVan.LorbeRel.ThreatProtection.UI;

/// <summary>
/// Threat Protection URLs from the remote configuration, per culture.
/// </summary>
public class RemoteConfig
{
    public string MonitoringUrl { get; set; } = string.Empty;
    public LocalizedString OverviewLearnMoreUrl { get; set; } = new();
    public LocalizedString PrivacyPolicyUrlLocalized { get; set; } = new();
    public LocalizedString TermsOfServiceUrlLocalized { get; set; } = new();
    public LocalizedString SystemScanHelpUrl { get; set; } = new();
    public LocalizedString ThreatProtectionScamCheckerUrl { get; set; } = new();
    public LocalizedString ThreatProtectionAdsAndTrackerBlockerLearnMoreUrl { get; set; } = new();
    public LocalizedString ThreatProtectionAdvancedBrowsingProtectionLearnMoreUrl { get; set; } = new();
    public LocalizedString ThreatProtectionMaliciousWebsiteBlockerLearnMoreUrl { get; set; } = new();
    public LocalizedString GetAdAndTrackerBlockerLearnMoreUrl { get; set; } = new();
    public LocalizedString GetAdAndTrackerBlockerTrackerBlockerLearnMoreUrl { get; set; } = new();
    public LocalizedString GetAdAndTrackerBlockerUrlCleanerLearnMoreUrl { get; set; } = new();
}
