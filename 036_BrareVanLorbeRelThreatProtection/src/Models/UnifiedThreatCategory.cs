namespace BrareVan.LorbeRel.ThreatProtection;

public enum UnifiedThreatCategory
{
    Malware,
    MaliciousFile,
    DoubleExtensionFile,
    VulnerableApp,
    Antivirus,
    Phishing,
    ScamDetection,
    Tracker,
    AdBlock,
}
