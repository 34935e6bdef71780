using System;
using System.Diagnostics;
using System.Threading;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Diagnostics;

/// <summary>
/// CPU use of this process over a one-second sample, in percent of all cores, and its private memory in MB.
/// </summary>
public sealed class CurrentProcessDiagnosticsRetriever : ICurrentProcessDiagnosticsRetriever
{
    private static readonly TimeSpan _sample = TimeSpan.FromSeconds(1);

    public int GetCpuUsagePercentage()
    {
        using var process = Process.GetCurrentProcess();
        var startCpu = process.TotalProcessorTime;
        var stopwatch = Stopwatch.StartNew();
        Thread.Sleep(_sample);
        process.Refresh();
        var usedCpu = process.TotalProcessorTime - startCpu;
        return (int)(usedCpu.TotalMilliseconds * 100 / (Environment.ProcessorCount * stopwatch.Elapsed.TotalMilliseconds));
    }

    public int GetPrivateMemorySize()
    {
        using var process = Process.GetCurrentProcess();
        return (int)(process.PrivateMemorySize64 / (1024 * 1024));
    }
}
