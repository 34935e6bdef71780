/*
 * Typed read-only view over one IFeatureConfig source. Each method awaits GetValue with a fixed
 * key, the caller's token and a typed default, and the default's type fixes the result type (bool,
 * int or string). Nothing is cached here: every call goes back to the source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Common;
using Consts = BrareVan.LorbeRel.ThreatProtection.UI.Common.Consts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FeatureConfig;

internal class ThreatProtectionFeatureConfig : IThreatProtectionFeatureConfig
{
    /// <summary>
    /// The single source read by every method; FeatureConfigModule supplies the instance named
    /// ThreatProtectionConfigProvider.
    /// </summary>
    private readonly IFeatureConfig _featureConfig;

    /// <summary>
    /// Default passed for the MonitoringExtensions key, a string because that method returns a
    /// string.
    /// </summary>
    private const string DefaultMonitoringAllExtensions = "*";
    /// <summary>
    /// Set only in the constructor to 6 hours; VulnerabilityDetectionScanInterval turns it into the
    /// minute default.
    /// </summary>
    private TimeSpan _defaultVulnerabilityDetectionScanInterval;

    public ThreatProtectionFeatureConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
        _defaultVulnerabilityDetectionScanInterval = TimeSpan.FromHours(6);
    }

    /// <summary>
    /// Defaults differ per key: this one is true while Deprecated is false, so check each default
    /// before changing a key's meaning.
    /// </summary>
    public async Task<bool> IsThreatProtectionEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("Enabled", ct, true);
    public async Task<bool> IsThreatProtectionDeprecated(CancellationToken ct = default) => await _featureConfig.GetValue("Deprecated", ct, false);
    /// <summary>
    /// The only string setting besides WebProtectionConfigValue; the default is the "*" constant
    /// above.
    /// </summary>
    public async Task<string> MonitoringExtensions(CancellationToken ct = default) => await _featureConfig.GetValue("MonitoringExtensions", ct, DefaultMonitoringAllExtensions);
    public async Task<bool> IsPreemptiveScanEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("PreemptiveScanEnabled", ct, true);
    public async Task<bool> IsCookiesConsentHiderEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("CookiesConsentHiderEnabled", ct, false);
    /// <summary>
    /// The key and method name differ; the key string is what the source is queried with.
    /// </summary>
    public async Task<bool> IsLibsFullLoggingEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("FullLoggingForLibsEnabled", ct, false);
    public async Task<bool> IsDeveloperEventsEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("DeveloperEventsEnabled", ct, false);
    public async Task<bool> IsExtensionScanningEnabled(CancellationToken ct = default)
        => await _featureConfig.GetValue("ExtensionScanningEnabled", ct, true);
    public async Task<bool> IsThreatProtectionGrpcChannelHandlingEnabled(CancellationToken ct = default)
        => await _featureConfig.GetValue("ThreatProtectionGrpcChannelHandlingEnabled", ct, true);
    public async Task<bool> IsFileProtectionStagingEnvironment(CancellationToken ct = default) => await _featureConfig.GetValue("FileProtectionStagingEnvironment", ct, false);
    public async Task<bool> IsMlEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("MlEnabled", ct, false);
    /// <summary>
    /// The key is MlSetConfiguration, worded differently from the method name.
    /// </summary>
    public async Task<bool> IsMlConfigurationSet(CancellationToken ct = default) => await _featureConfig.GetValue("MlSetConfiguration", ct, false);
    /// <summary>
    /// The only int setting besides the scan interval, with 0 as its default.
    /// </summary>
    public async Task<int> TrustMlPredictionIndex(CancellationToken ct = default) => await _featureConfig.GetValue("TrustMlPredictionIndex", ct, 0);
    public async Task<bool> IsThreatProtectionProcessMonitoringEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("ProcessMonitoringEnabled", ct, true);
    public async Task<bool> IsVulnerabilityDetectionEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("VulnerabilityDetectionEnabled", ct, true);
    public async Task<bool> IsDeviceBlockerEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("DeviceBlockerEnabled", ct, false);
    public async Task<bool> IsScamDetectionEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("ScamDetectionEnabled", ct, false);
    public async Task<bool> IsTLSNotificationsEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("TLSNotificationsEnabled", ct, true);

    /// <summary>
    /// The key is in minutes and so is the int returned; the default is 6 hours, that is 360. The
    /// cast drops any fractional minute, and none exists for the current default.
    /// </summary>
    public async Task<int> VulnerabilityDetectionScanInterval(CancellationToken ct = default) =>
        await _featureConfig.GetValue("VulnerabilityDetectionScanIntervalInMinutes", ct, (int)_defaultVulnerabilityDetectionScanInterval.TotalMinutes);

    public async Task<bool> IsVulnerabilityDetectionDeveloperEventsEnabled(CancellationToken ct = default) =>
        await _featureConfig.GetValue("VulnerabilityDetectionDeveloperEventsEnabled", ct, true);
    public async Task<bool> CanMigrateUserSettingsForVulnerabilityDetection(CancellationToken ct = default) => await _featureConfig.GetValue("VulnerabilityDetectionUserSettingsMigrationEnabled", ct, true);
    public async Task<bool> IsExtendedErrorLoggingEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("ExtendedErrorLoggingEnabled", ct, false);

    public async Task<bool> IsWebMonitoringPerformanceMeasurementEnabled(CancellationToken ct = default)
        => await _featureConfig.GetValue("WebMonitoringPerformanceMeasurementEnabled", ct, false);

    public async Task<bool> IsTravisDriverEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("TravisDriverEnabled", ct, false);
    /// <summary>
    /// This key keeps the Is prefix, unlike the others. WebProtectionStatisticsHandler reads it on
    /// every tick to choose its statistics path.
    /// </summary>
    public async Task<bool> IsPhase3Enabled(CancellationToken ct = default) => await _featureConfig.GetValue("IsPhase3Enabled", ct, false);
    public async Task<bool> IsWebProtectionConfigEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("WebProtectionConfigEnabled", ct, true);
    /// <summary>
    /// The default comes from a shared constant instead of a literal in this file.
    /// </summary>
    public async Task<string> WebProtectionConfigValue(CancellationToken ct = default) => await _featureConfig.GetValue("WebProtectionConfigValue", ct, Consts.ThreatProtectionWebProtectionConfigDefaultValue);
    /// <summary>
    /// The key is spelled out in full (ThreatProtectionAvWhiteListingEnabled), unlike the
    /// abbreviated method name.
    /// </summary>
    public async Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("ThreatProtectionAvWhiteListingEnabled", ct, false);
    /// <summary>
    /// The key carries a ThreatProtection prefix that the method name lacks.
    /// </summary>
    public async Task<bool> IsBastetEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("ThreatProtectionBastetEnabled", ct, false);
    public async Task<bool> UseAccessTokenFromWCMEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("UseAccessTokenFromWCMEnabled", ct, false);
}
