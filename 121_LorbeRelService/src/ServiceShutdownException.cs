using System;

namespace LorbeRel.Service;

/// <summary>
/// Provides an exception that occurred in the LorbeRel Service during the shutdown sequence.
/// </summary>
/// <param name="message">The error message that describes the shutdown failure.</param>
/// <param name="exception">The underlying exception that caused the shutdown failure.</param>
public sealed class ServiceShutdownException(string message, Exception exception) : Exception(message, exception)
{
    /// <inheritdoc/>
    public override string StackTrace => InnerException?.StackTrace ?? base.StackTrace ?? string.Empty;
}
