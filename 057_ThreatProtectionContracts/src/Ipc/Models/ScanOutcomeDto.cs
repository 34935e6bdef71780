/*
 * Tells how a scan ended. UnableToScan is zero, and the members after it take 1 and 2.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum ScanOutcomeDto
{
    UnableToScan = 0,
    Scanned,
    Cancelled
}
