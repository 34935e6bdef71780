/*
 * Gives a scan's status, with Clean as the zero default and the later members numbered in order.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum ScanStatusDto
{
    Clean = 0,
    QuickScanned,
    MalwareInfected,
    ScanCancelled,
    Error,
    NotSupported
}
