namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

/// <summary>
/// Retry options of the calls to the WFP proxy of the runner; unset, calls are not retried.
/// </summary>
public class ThreatProtectionWFPProxyGrpcCallSettings
{
    public int RetryCount { get; set; }
    public double BaseRetryTimeoutSeconds { get; set; }
}
