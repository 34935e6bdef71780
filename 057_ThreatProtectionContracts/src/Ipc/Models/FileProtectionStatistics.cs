/*
 * Value-type totals of detected and quarantined malware, compared by value.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public record struct FileProtectionStatistics
{
    public int DetectedMalwareCount { get; set; }

    public int QuarantinedMalwareCount { get; set; }
}
