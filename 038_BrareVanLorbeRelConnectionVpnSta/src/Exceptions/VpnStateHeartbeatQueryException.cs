/*
 * Turns a pipe failure from a VpnStateHeartbeat request into a single catchable exception type,
 * picking a message by the kind of pipe exception recorded. FromPipeError inspects the error's
 * LastException and keeps it as the inner exception, so the original cause stays reachable.
 * Exception kinds it does not match go to an internal subclass that still derives from the public
 * type.
 */
using BrareVan.Communication.Pipes;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Exceptions;

public class VpnStateHeartbeatQueryException : Exception
{
    public VpnStateHeartbeatQueryException()
    {
    }

    public VpnStateHeartbeatQueryException(string message)
        : base(message)
    {
    }

    public VpnStateHeartbeatQueryException(string message, Exception inner)
        : base(message, inner)
    {
    }

    /// <summary>
    /// Arms are tried top to bottom, so the cancelled PipeOperationException arm must stay above
    /// the general one, or cancellations would get the broken-pipe message. The connect-refused arm
    /// also reports the pipe name and availability taken from the error. The cast in the last arm
    /// gives every arm one common result type.
    /// </summary>
    public static VpnStateHeartbeatQueryException FromPipeError(PipeError error)
        => error.LastException switch
        {
            PipeTimeoutException timeoutException => new("Timed out waiting for VpnStateHeartbeat.", timeoutException),
            PipeOperationException operationException when operationException.IsCancelled => new("Pipe operation cancelled or timed out on read-write to VpnStateHeartbeat.", operationException),
            PipeOperationException operationException => new(
                $"Can't get VpnStateHeartbeat, pipe does not work. Pipe broken: {operationException.IsPipeBroken}.", operationException),
            PipeServerException serverException => new("Pipe operation handler on the other side (VpnStateHeartbeat) threw an exception.", serverException),
            PipeInvalidOperationException invalidOperationException => new("Can't get VpnStateHeartbeat, pipe operation handler not available on this pipe environment.", invalidOperationException),
            PipeConnectRefusedException connectRefusedException => new(
                $"Can't get VpnStateHeartbeat, pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.", connectRefusedException),
            _ => (VpnStateHeartbeatQueryException)new VpnStateHeartbeatQueryUnknownException(error.LastException!)
        };
}

[SuppressMessage(
    "StyleCop.CSharp.ReadabilityRules",
    "SA1402:File may only contain a single type",
    Justification = "Tightly coupled classes.")]
internal sealed class VpnStateHeartbeatQueryUnknownException : VpnStateHeartbeatQueryException
{
    /// <summary>
    /// Reuses the wrapped exception's message so the wrapper reads the same as its cause.
    /// </summary>
    public VpnStateHeartbeatQueryUnknownException(Exception exception)
        : base(exception.Message, exception)
    {
    }
}
