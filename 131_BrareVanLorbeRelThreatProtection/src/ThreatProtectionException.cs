using System;
using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Represents failure related to kernel operation.
/// </summary>
public abstract class ThreatProtectionException : Exception
{
    /// <summary>
    /// Instantiates a new instance using specific values.
    /// </summary>
    /// <param name="message">Message explaining the exception.</param>
    /// <param name="exception">Inner exception.</param>
    protected ThreatProtectionException(string message, Exception exception)
        : base(message, exception)
    {
        // The constructor is empty
    }

    /// <summary>
    /// Converts a <see cref="PipeError"/> to a Kernel specific
    /// exception type.
    /// </summary>
    /// <param name="error">Pipe error to convert from.</param>
    /// <returns>New Kernel exception built from the pipe error.</returns>
    public static ThreatProtectionException FromPipeError(PipeError error)
        => error.LastException switch
        {
            PipeTimeoutException exception => new ThreatProtectionTimeoutException(
                "Timed out waiting for post back.", exception),
            PipeOperationException exception when exception.IsCancelled =>
                new ThreatProtectionTimeoutException("Pipe operation cancelled or timed out on read-write.",
                    exception),
            PipeOperationException exception =>
                new ThreatProtectionOperationException(
                    $"Pipe does not work. Pipe broken: {exception.IsPipeBroken}.", exception),
            PipeServerException exception => new ThreatProtectionForeignException(
                "Pipe operation handler on the other side threw an exception.", exception),
            PipeInvalidOperationException exception => new ThreatProtectionOperationException(
                "Pipe operation handler not available on this pipe environment.", exception),
            PipeConnectRefusedException exception => new ThreatProtectionOperationException(
                $"Pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.", exception),
            _ => new ThreatProtectionUnknownException(error.LastException)
        };
}
