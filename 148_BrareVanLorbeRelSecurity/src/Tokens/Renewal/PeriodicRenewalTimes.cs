using System;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

/// <summary>
/// The renewal window is five minutes longer than the check interval, so a token is always renewed
/// at least one check before it expires.
/// </summary>
internal static class PeriodicRenewalTimes
{
    /// <summary>
    /// Specifies the interval at which the periodic token renewal checks if the token needs to be renewed
    /// </summary>
    public static readonly TimeSpan PeriodicCheckInterval = TimeSpan.FromMinutes(30);

    /// <summary>
    /// Specifies the time left until the token expires to trigger a renewal
    /// </summary>
    public static readonly TimeSpan TimeLeftToTriggerRenewal = PeriodicCheckInterval.Add(TimeSpan.FromMinutes(5));
}
