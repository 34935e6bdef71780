using System.Diagnostics;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Infrastructure.Windows.Processes;

/// <summary> This process's CPU and memory use, for diagnostics and crash reports. </summary>
public class ProcessInformationService : IProcessInformationService
{
    private static readonly TimeSpan CpuSampleInterval = TimeSpan.FromMilliseconds(500);

    /// <summary> CPU use over a short sample, as a percentage of all cores. </summary>
    public async Task<int> GetCurrentProcessCpuUsagePercentage()
    {
        using var process = Process.GetCurrentProcess();
        var startCpu = process.TotalProcessorTime;
        var startTime = Stopwatch.GetTimestamp();
        await Task.Delay(CpuSampleInterval).ConfigureAwait(false);
        process.Refresh();
        var cpuUsed = (process.TotalProcessorTime - startCpu).TotalMilliseconds;
        var elapsed = Stopwatch.GetElapsedTime(startTime).TotalMilliseconds;
        return (int)Math.Round(cpuUsed / (Environment.ProcessorCount * elapsed) * 100);
    }

    public Task<int> GetCurrentProcessPrivateMemoryMB()
    {
        using var process = Process.GetCurrentProcess();
        return Task.FromResult((int)(process.PrivateMemorySize64 / (1024 * 1024)));
    }

    /// <summary> The process's working set, in bytes. </summary>
    public Task<long> GetRamUsageWithCurrentProcess()
    {
        using var process = Process.GetCurrentProcess();
        return Task.FromResult(process.WorkingSet64);
    }
}
