using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Represents an unknown failure in the Threat Protection pipeline.
/// </summary>
public sealed class ThreatProtectionUnknownException : ThreatProtectionException
{
    /// <summary>
    /// Instantiate a new instance using a message and an inner exception;
    /// </summary>
    /// <param name="exception">Inner exception.</param>
    public ThreatProtectionUnknownException(Exception exception)
        : base(exception.Message, exception)
    {
        // The constructor is empty
    }
}
