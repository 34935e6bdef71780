using System;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

public interface IThreatProtectionFeatureConfig
{
    Task<bool> IsThreatProtectionEnabled(CancellationToken ct = default);
    Task<bool> IsThreatProtectionDeprecated(CancellationToken ct = default);
    Task<string> MonitoringExtensions(CancellationToken ct = default);
    Task<bool> IsPreemptiveScanEnabled(CancellationToken ct = default);
    Task<bool> IsCookiesConsentHiderEnabled(CancellationToken ct = default);
    Task<bool> IsLibsFullLoggingEnabled(CancellationToken ct = default);
    Task<bool> IsDeveloperEventsEnabled(CancellationToken ct = default);
    Task<bool> IsExtensionScanningEnabled(CancellationToken ct = default);
    Task<bool> IsThreatProtectionGrpcChannelHandlingEnabled(CancellationToken ct = default);
    Task<bool> IsFileProtectionStagingEnvironment(CancellationToken ct = default);
    Task<bool> IsMlEnabled(CancellationToken ct = default);
    Task<bool> IsMlConfigurationSet(CancellationToken ct = default);
    Task<int> TrustMlPredictionIndex(CancellationToken ct = default);
    Task<bool> IsThreatProtectionProcessMonitoringEnabled(CancellationToken ct = default);
    Task<bool> IsVulnerabilityDetectionEnabled(CancellationToken ct = default);
    Task<bool> IsDeviceBlockerEnabled(CancellationToken ct = default);
    Task<bool> IsScamDetectionEnabled(CancellationToken ct = default);
    Task<bool> IsTLSNotificationsEnabled(CancellationToken ct = default);
    Task<int> VulnerabilityDetectionScanInterval(CancellationToken ct = default);
    Task<bool> IsVulnerabilityDetectionDeveloperEventsEnabled(CancellationToken ct = default);
    Task<bool> CanMigrateUserSettingsForVulnerabilityDetection(CancellationToken ct = default);
    Task<bool> IsExtendedErrorLoggingEnabled(CancellationToken ct = default);
    Task<bool> IsWebMonitoringPerformanceMeasurementEnabled(CancellationToken ct = default);
    Task<bool> IsTravisDriverEnabled(CancellationToken ct = default);
    Task<bool> IsPhase3Enabled(CancellationToken ct = default);
    Task<bool> IsWebProtectionConfigEnabled(CancellationToken ct = default);
    Task<string> WebProtectionConfigValue(CancellationToken ct = default);
    Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default);
    Task<bool> IsBastetEnabled(CancellationToken ct = default);
    Task<bool> UseAccessTokenFromWCMEnabled(CancellationToken ct = default);
}
