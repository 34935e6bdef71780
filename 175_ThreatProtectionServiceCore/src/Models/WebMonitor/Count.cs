/*
 * Pair of counters for detected and allowed items in web monitoring.
 */
namespace ThreatProtectionService.Core.Models.WebMonitor;

public class Count
{
    public int Detected { get; set; }
    public int Allowed { get; set; }
}
