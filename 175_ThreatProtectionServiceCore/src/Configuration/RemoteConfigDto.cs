namespace ThreatProtectionService.Core.Configuration;

/// <summary>
/// The remote.json values the service reads.
/// </summary>
public class RemoteConfigDto
{
    /// <summary>A JSON array of exception type names that are not sent to crash reporting.</summary>
    public string? ThreatProtectionErrorsToIgnoreBugsnag { get; set; }
}
