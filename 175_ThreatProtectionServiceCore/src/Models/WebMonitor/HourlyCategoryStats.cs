namespace ThreatProtectionService.Core.Models.WebMonitor;

/// <summary>
/// Detections of one hour, per engine category id.
/// </summary>
public class HourlyCategoryStats
{
    public long UnixTimestampUtc { get; init; }
    public Dictionary<uint, uint> CategoryCounts { get; init; } = new();
}
