namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// What the TP service's file protection reported; the members follow the service's event in order.
/// </summary>
public enum FileActivityType
{
    ScanStarted,
    ScanCompleted,
    MalwareDetected,
    FileDeleted,
    FileDeleteFailed,
    FileHistoryUpdated,
    DoubleExtension,
    DeepScanRequired,
    FileQuarantined
}
