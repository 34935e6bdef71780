namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>The line the system scan card shows while a scan runs.</summary>
public enum SystemScanMessage
{
    CheckingForMalware,
    CheckingForVulnerabilities,
    FilesScanned,
    FirstScanMayTakeLonger,
}
