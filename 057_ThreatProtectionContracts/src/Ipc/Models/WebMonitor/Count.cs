/*
 * Pair of counters for detected and allowed items.
 */
namespace ThreatProtection.Contracts.Ipc.Models.WebMonitor;
public class Count
{
    public int Detected { get; set; }
    public int Allowed { get; set; }
}
