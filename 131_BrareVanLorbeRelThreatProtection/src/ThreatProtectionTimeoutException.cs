using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Represents a known failure type - timeout during the pipe communication.
/// </summary>
public sealed class ThreatProtectionTimeoutException : ThreatProtectionException
{
    /// <summary>
    /// Instantiates a new instance using specific values.
    /// </summary>
    /// <param name="message">Message explaining the exception.</param>
    /// <param name="exception">Inner exception.</param>
    public ThreatProtectionTimeoutException(string message, Exception exception)
        : base(message, exception)
    {
        // The constructor is empty
    }
}
