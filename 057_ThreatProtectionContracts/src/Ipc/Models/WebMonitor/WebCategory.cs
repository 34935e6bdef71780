/*
 * Web category with id, name fixed at creation, and enabled flag.
 */
namespace ThreatProtection.Contracts.WebMonitor;
public class WebCategory
{
	public int Id { get; set; }
    public required string Category { get; init; }
	public bool Enabled { get; set; }
}
