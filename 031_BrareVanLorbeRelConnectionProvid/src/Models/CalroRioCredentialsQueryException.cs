/*
 * Wraps pipe failures met while querying VPN service credentials into CalroRio exceptions with
 * readable messages. The private constructor leaves FromPipeError as the only way to create one.
 */
using BrareVan.Communication.Pipes;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

internal sealed class CalroRioCredentialsQueryException : CalroRioException
{
    private CalroRioCredentialsQueryException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Arms are tested from top to bottom, so the cancelled PipeOperationException arm must stay
    /// above the general one. An unmatched error keeps LastException as the inner exception, and a
    /// null PipeName prints as empty quotes.
    /// </summary>
    public static CalroRioCredentialsQueryException FromPipeError(PipeError error) => error.LastException switch
    {
        PipeTimeoutException e => new(message: "Timed out waiting for VPN service credentials.", e),
        PipeOperationException { IsCancelled: true } e => new(message: "Pipe operation cancelled or timed out on read-write.", e),
        PipeServerException e => new(message: "Pipe operation handler on the other side threw an exception.", e),
        PipeOperationException e => new(message: $"Pipe does not work. Pipe broken: {e.IsPipeBroken}.", e),
        PipeInvalidOperationException e => new(message: "Pipe operation handler not available.", e),
        PipeConnectRefusedException e => new($"Pipe not connected. Pipe '{error.PipeName?.BaseName}' was '{error.WasPipeAvailable}'.", e),
        _ => new(message: "Uncategorized 'PipeError'.", error.LastException),
    };
}
