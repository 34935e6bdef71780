namespace ThreatProtectionService.Core.Models.WebProtection;

public class Count
{
    public int Detected { get; init; }
    public int Allowed { get; init; }
}
