/*
 * Wraps failures from publishing heartbeat events over pipes in a single exception type.
 * FromPipeError turns a PipeError into a VpnStateHeartbeatEventException whose message names the
 * kind of pipe failure and whose inner exception is the pipe exception itself, so callers can log
 * or catch one type.
 */
using BrareVan.Communication.Pipes;
using System;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Exceptions;

/// <summary>
/// Exception for pub/sub communication errors that happen while publishing VPN state heartbeat events.
/// </summary>
internal class VpnStateHeartbeatEventException : Exception
{
    public VpnStateHeartbeatEventException()
    {
    }

    public VpnStateHeartbeatEventException(string message) : base(message)
    {
    }

    public VpnStateHeartbeatEventException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Fits the error-mapping delegate passed to IEventSource.Publish, which is how the producer
    /// uses it.
    /// </summary>
    public static VpnStateHeartbeatEventException FromPipeError(PipeError error)
    {
        // Arms are tested top to bottom, so the cancelled PipeOperationException case must stay
        // above the general PipeOperationException case; any other exception type falls to
        // VpnStateHeartbeatEventUnknownException.
        return error.LastException switch
        {
            PipeTimeoutException pipeTimeoutException => new VpnStateHeartbeatEventException("Timed out.",
                pipeTimeoutException),
            PipeOperationException pipeOpException when pipeOpException.IsCancelled => new
                VpnStateHeartbeatEventException(
                    "Pipe operation cancelled or timed out on read-write.", pipeOpException),
            PipeOperationException pipeOpException => new VpnStateHeartbeatEventException(
                $"Pipe does not work. Pipe broken: {pipeOpException.IsPipeBroken}.", pipeOpException),
            PipeServerException pipeServerException => new VpnStateHeartbeatEventException(
                "Pipe operation handler on the other side threw an exception.", pipeServerException),
            PipeInvalidOperationException pipeInvOpException => new VpnStateHeartbeatEventException(
                "Pipe operation handler not available on this pipe environment.", pipeInvOpException),
            PipeConnectRefusedException pipeConnException => new VpnStateHeartbeatEventException(
                $"Pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.",
                pipeConnException),
            _ => new VpnStateHeartbeatEventUnknownException(error.LastException)
        };
    }
}
