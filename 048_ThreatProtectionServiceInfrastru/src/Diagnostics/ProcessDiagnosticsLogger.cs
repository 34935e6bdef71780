using Microsoft.Extensions.Logging;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Diagnostics;

/// <summary>
/// Logs this process's CPU and memory use when the app asks for diagnostics.
/// </summary>
public sealed class ProcessDiagnosticsLogger : IProcessDiagnosticsLogger
{
    private readonly ICurrentProcessDiagnosticsRetriever _retriever;
    private readonly ILogger<ProcessDiagnosticsLogger> _logger;

    public ProcessDiagnosticsLogger(ICurrentProcessDiagnosticsRetriever retriever, ILogger<ProcessDiagnosticsLogger> logger)
    {
        _retriever = retriever;
        _logger = logger;
    }

    public void MonitorDiagnostics()
    {
        _logger.LogInformation("Threat Protection service diagnostics: CPU {CpuPercent}%, private memory {MemoryMb} MB",
            _retriever.GetCpuUsagePercentage(), _retriever.GetPrivateMemorySize());
    }
}
