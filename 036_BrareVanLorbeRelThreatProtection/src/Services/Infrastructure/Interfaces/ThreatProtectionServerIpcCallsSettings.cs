using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

/// <summary>
/// Retry options of the pipe calls to the Threat Protection service; unset, calls are not retried.
/// </summary>
public class ThreatProtectionServerIpcCallsSettings
{
    public int RetryCount { get; set; }
    public TimeSpan RetrySleep { get; set; }
    public double BaseRetryTimeoutSeconds { get; set; }
}
