namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public enum SystemScanStopTrigger
{
    RealTimeProtection,
    MalwareScanner,
    VulnerabilityScanner,
}
