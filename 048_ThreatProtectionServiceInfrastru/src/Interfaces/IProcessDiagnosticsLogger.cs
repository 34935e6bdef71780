namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// One call, MonitorDiagnostics, that logs diagnostics for the process.
/// </summary>
public interface IProcessDiagnosticsLogger
{
    void MonitorDiagnostics();
}
