using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Represents an known failure type - pipe communication failure.
/// </summary>
public sealed class ThreatProtectionOperationException : ThreatProtectionException
{
    /// <summary>
    /// Instantiates a new instance using specific values.
    /// </summary>
    /// <param name="message">Message explaining the exception.</param>
    /// <param name="exception">Inner exception.</param>
    public ThreatProtectionOperationException(string message, PipeException exception)
        : base(message, exception)
    {
        // The constructor is empty
    }
}
