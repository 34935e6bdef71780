namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Reports the current process's CPU usage percentage and private memory size as integers.
/// </summary>
public interface ICurrentProcessDiagnosticsRetriever
{
    int GetCpuUsagePercentage();
    int GetPrivateMemorySize();
}
