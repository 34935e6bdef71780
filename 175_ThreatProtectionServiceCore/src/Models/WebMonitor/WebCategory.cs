/*
 * Web category with an id, a name and an enabled flag.
 */
namespace ThreatProtectionService.Core.Models.WebMonitor;

public class WebCategory
{
    public int Id { get; set; }
    public required string Category { get; init; }
    public bool Enabled { get; set; }
}
