namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// State of a system scan; the service tracker writes Running/Cancelling, other callers read them as Scanning/Stopping.
/// </summary>
public enum SystemScanState
{
    Idle,
    Running,
    Cancelling,
    Scanning = Running,
    Stopping = Cancelling
}
