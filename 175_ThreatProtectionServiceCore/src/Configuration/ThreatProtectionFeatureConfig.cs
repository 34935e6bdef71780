using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Core.Configuration;

/// <summary>
/// The service's feature config, bound from the "ThreatProtectionService" section.
/// </summary>
public class ThreatProtectionFeatureConfig
{
    public string? LogLevel { get; set; }
    public bool IsDeveloperEventsEnabled { get; set; }
    public bool IsExtendedErrorLoggingEnabled { get; set; }
    public bool IsMlEnabled { get; set; } = true;
    public MlTrustIndex TrustMlPredictionIndex { get; set; } = MlTrustIndex.ActiveMode;
    public bool IsPdfScanningEnabled { get; set; } = true;
    public MlTrustIndex PdfScanTrustLevel { get; set; } = MlTrustIndex.ActiveMode;
    public bool QuarantineEnabled { get; set; } = true;
    public bool PrineVanWebProtectionEnabled { get; set; } = true;
    public int SystemScanBatteryWarningThreshold { get; set; } = 20;
    public int SystemScanBatteryStoppingThreshold { get; set; } = 10;
    public bool UseAccessTokenFromWcmEnabled { get; set; }
    public bool BugsnagCrashReportingEnabled { get; set; }
    public bool IsDeleteMaliciousFilesUserPromptEnabled { get; set; }
}
