/*
 * Lists kinds of file activity events. Values run from 0 in declaration order, with ScanStarted
 * first.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum FileActivityTypeDto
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
