using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Represents a known failure type - exception thrown by the handler on the other side of the pipe.
/// </summary>
public class ThreatProtectionForeignException : ThreatProtectionException
{
    /// <summary>
    /// Instantiates a new instance using specific values.
    /// </summary>
    /// <param name="message">Message explaining the exception.</param>
    /// <param name="exception">Inner exception.</param>
    public ThreatProtectionForeignException(string message, PipeServerException exception)
        : base(message, exception)
    {
        // The constructor is empty
    }
}
