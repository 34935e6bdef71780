/*
 * Holds Threat Protection feature switches and settings that the
 * Microsoft.Extensions.Configuration binder fills from a configuration section. Each
 * ConfigurationKeyName attribute maps a configuration key to a property whose C# name may differ,
 * so the key "Enabled" sets IsThreatProtectionEnabled. EnhancedScamAlertFeatureDisclaimerEnabled
 * has no attribute and binds under its own property name. Property initializers supply the values
 * used when a key is absent, because the binder only overwrites keys it finds. Most flags default
 * to true, the rest to false. String settings are null when unset, except
 * SystemScanEnabledCountries, which starts as an empty string.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Represents Threat Protection feature configuration.
/// </summary>
public class ThreatProtectionFeatureConfig
{
    /// <summary>
    /// Holds the six-hour default for the vulnerability detection scan.
    /// VulnerabilityDetectionScanInterval starts from it as (int)TotalMinutes, so six hours becomes
    /// 360. That property is bound from the key "VulnerabilityDetectionScanIntervalInMinutes", so
    /// any value configured there, and the default, are counted in minutes rather than hours. The
    /// int cast drops fractional minutes, which does not change the six-hour case. As a static
    /// readonly field, it is created once and shared by every instance rather than stored in each
    /// object.
    /// </summary>
    private static readonly TimeSpan _defaultVulnerabilityDetectionScanInterval = TimeSpan.FromHours(6);

    /// <summary>
    /// Gets or sets whether the Threat Protection feature is enabled.
    /// </summary>
    [ConfigurationKeyName("Enabled")]
    public bool IsThreatProtectionEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets whether the Threat Protection feature is not supported on this build.
    /// </summary>
    [ConfigurationKeyName("Deprecated")]
    public bool IsThreatProtectionDeprecated { get; set; }

    /// <summary>
    /// Gets or sets whether the Threat Protection preemptive scan feature is enabled.
    /// It is a malware detection feature in Threat Protection.
    /// </summary>
    [ConfigurationKeyName("PreemptiveScanEnabled")]
    public bool IsPreemptiveScanEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets whether the Threat Protection process monitoring feature is enabled.
    /// </summary>
    [ConfigurationKeyName("ProcessMonitoringEnabled")]
    public bool IsThreatProtectionProcessMonitoringEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets the Web Protection config value.
    /// </summary>
    [ConfigurationKeyName("WebProtectionConfigValue")]
    public string? WebProtectionConfigValue { get; set; }

    /// <summary>
    /// Gets or sets whether the Web Protection config downloads are enabled.
    /// </summary>
    [ConfigurationKeyName("WebProtectionConfigEnabled")]
    public bool IsWebProtectionConfigEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets whether email protections should be enabled.
    /// </summary>
    [ConfigurationKeyName("EmailProtectionEnabled")]
    public bool IsEmailProtectionEnabled { get; set; }

    /// <summary>
    /// Gets or sets whether to display a CrowdStrike-related banner on the app's UI.
    /// </summary>
    [ConfigurationKeyName("ShowCrowdStrikeBanner")]
    public bool ShowCrowdStrikeBanner { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating promotional banner in scam checker client is enabled.
    /// </summary>
    [ConfigurationKeyName("ScamCheckerPromotionalBannerEnabled")]
    public bool ScamCheckerPromotionalBannerEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating cryptowallet checker is enabled
    /// </summary>
    [ConfigurationKeyName("CryptoWalletAddressCheckerEnabled")]
    public bool IsCryptoWalletAddressCheckerEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets the flag indicating cookie banner hiding feature is enabled.
    /// </summary>
    [ConfigurationKeyName("CookieBannerHiderEnabled")]
    public bool IsCookieBannerHiderEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating whether UI disclaimer should be shown for Cookie Banner Hider feature.
    /// </summary>
    [ConfigurationKeyName("CookieBannerHiderFeatureDisclaimerEnabled")]
    public bool CookieBannerHiderFeatureDisclaimerEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating whether UI disclaimers should be shown for Malware feature.
    /// </summary>
    public bool EnhancedScamAlertFeatureDisclaimerEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating Phase 2 feature is enabled.
    /// </summary>
    [ConfigurationKeyName("ProtectPillarEnabled")]
    public bool ProtectPillarEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating whether to enable the Protect Products Zone card.
    /// </summary>
    [ConfigurationKeyName("ProtectProductsZoneEnabled")]
    public bool ProtectProductsZoneEnabled { get; set; }

    /// <summary>
    /// Gets or sets the flag indicating whether telemetry messages context should be cleared after being sent.
    /// </summary>
    [ConfigurationKeyName("AnalyticsContextClearingEnabled")]
    public bool IsAnalyticsContextClearingEnabled { get; set; }

    /// <summary>
    /// Gets or sets the system scan active flag.
    /// </summary>
    [ConfigurationKeyName("SystemScanCardEnabled")]
    public bool SystemScanCardEnabled { get; set; }

    /// <summary>
    /// Gets or sets the system scan path.
    /// </summary>
    [ConfigurationKeyName("SystemScanPath")]
    public string? SystemScanPath { get; set; }

    /// <summary>
    /// Gets or sets the vulnerability detection scan interval.
    /// </summary>
    [ConfigurationKeyName("VulnerabilityDetectionScanIntervalInMinutes")]
    public int VulnerabilityDetectionScanInterval { get; set; } = (int)_defaultVulnerabilityDetectionScanInterval.TotalMinutes;

    /// <summary>
    /// Gets or sets the scam detection is enabled flag.
    /// </summary>
    [ConfigurationKeyName("ScamDetectionEnabled")]
    public bool IsScamDetectionEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets the Phase 3 config flag.
    /// </summary>
    [ConfigurationKeyName("IsPhase3Enabled")]
    public bool IsPhase3Enabled { get; set; }  = true;

    /// <summary>
    /// Gets or sets the list of enabled countries for smart system scan.
    /// </summary>
    [ConfigurationKeyName("SystemScanEnabledCountries")]
    public string SystemScanEnabledCountries { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the delete malicious files user prompt is enabled flag.
    /// </summary>
    [ConfigurationKeyName("DeleteMaliciousFilesUserPromptEnabled")]
    public bool IsDeleteMaliciousFilesUserPromptEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets the HijackedSessionAlertEnabled flag.
    /// </summary>
    [ConfigurationKeyName("HijackedSessionAlertEnabled")]
    public bool IsHijackedSessionAlertEnabled { get; set; } = true;
}
