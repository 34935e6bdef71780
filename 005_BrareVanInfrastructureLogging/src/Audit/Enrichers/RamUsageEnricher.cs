/*
 * Adds memory figures to every log event, read fresh each time: the process's private memory, plus
 * machine totals from MemoryInfoRetriever. Property names are "RAM " followed by a label, giving
 * "RAM Process", "RAM Total", "RAM Available" and "RAM Memory load".
 */
using System.Diagnostics;
using BrareVan.Liberation.OS.Hardware;
using Serilog.Core;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Audit.Enrichers;

internal class RamUsageEnricher : ILogEventEnricher
{
    private static readonly MemoryInfoRetriever _memoryInfoRetriever = new();
    private const string PropertyPrefix = "RAM";
    private const string UsedByProcess = "Process";
    private const string Total = "Total";
    private const string Available = "Available";
    private const string PercentageLoad = "Memory load";

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        var memoryInfo = _memoryInfoRetriever.Get();
        var currentProcessPrivateMemoryMb = GetCurrentProcessPrivateMemoryMb();

        // A process figure that rounds down to 0 MB is left off rather than logged as zero.
        if (currentProcessPrivateMemoryMb > 0)
        {
            logEvent.AddPropertyIfAbsent(CreateProperty(UsedByProcess,
                currentProcessPrivateMemoryMb, propertyFactory));
        }

        // Total is skipped when zero, but Available and load below are always added.
        if (memoryInfo.TotalPhysicalMB > 0)
        {
            logEvent.AddPropertyIfAbsent(
                propertyFactory.CreateProperty("RAM " + Total, memoryInfo.TotalPhysicalMB));
        }

        logEvent.AddPropertyIfAbsent(CreateProperty(Available, memoryInfo.AvailablePhysicalMB, propertyFactory));
        // Load is logged as text, so a value of 42 becomes "42%".
        logEvent.AddPropertyIfAbsent(CreateProperty(PercentageLoad,
            $"{memoryInfo.MemoryLoad}%", propertyFactory));
    }

    private static LogEventProperty CreateProperty(
        string name, object value, ILogEventPropertyFactory propertyFactory)
    {
        return propertyFactory.CreateProperty($"{PropertyPrefix} {name}", value);
    }

    private static int GetCurrentProcessPrivateMemoryMb()
    {
        using var currentProcess = Process.GetCurrentProcess();
        // 1 << 20 is 1,048,576 bytes per MB, and integer division truncates, so 5,000,000 bytes
        // becomes 4 MB.
        return (int)(currentProcess.PrivateMemorySize64 / (1 << 20));
    }
}
