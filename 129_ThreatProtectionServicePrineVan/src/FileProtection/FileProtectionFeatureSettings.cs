using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.PrineVan.FileProtection;

public class FileProtectionFeatureSettings
{
    public bool MlScannerEnabled { get; set; } = true;
    public MlTrustIndex MlScannerTrustLevel { get; set; } = MlTrustIndex.ActiveMode;
    public bool PdfScannerEnabled { get; set; } = true;
    public MlTrustIndex PdfScannerTrustLevel { get; set; } = MlTrustIndex.ActiveMode;
    public bool QuarantineEnabled { get; set; } = true;
    public bool AutoDeleteMaliciousFilesEnabled { get; set; }
    public bool DeepScanEnabled { get; set; }
}
