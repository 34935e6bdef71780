namespace BrareVan.LorbeRel.ThreatProtection;

public enum ThreatStatus
{
    Detected,
    Blocked,
    Unblocked,
    Allow,
    Allowed,
    DoNothing,
    AlertsOn,
    AlertsOff,
    FullBlocking,
    Quarantined,
    Deleted,
    DeletionFailed,
    Corrupted,
    FileNotFound,
    Low,
    Medium,
    High,
    Critical,
}
