/*
 * Defines the base exception for failed time-to-connect publishes and maps a pipe error's last
 * exception onto it or one of its three subtypes. FromPipeError is passed as the error translator
 * to the event source's Publish, so callers can catch failures by category: timeout, no work,
 * unknown, or the base type for a handler that failed on the remote side.
 */
using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting.Exceptions;

internal class TimeToConnectPublishException : Exception
{
    public TimeToConnectPublishException()
    { }

    public TimeToConnectPublishException(string message)
        : base(message)
    { }

    public TimeToConnectPublishException(string message, Exception inner)
        : base(message, inner)
    { }

    /// <summary>
    /// Switch arms are tried in order, so the cancelled PipeOperationException arm must stay above
    /// the general PipeOperationException arm; if the order were swapped, cancellations would be
    /// reported as no-work instead of timeout. Any exception type not listed ends in the Unknown
    /// subtype.
    /// </summary>
    public static TimeToConnectPublishException FromPipeError(PipeError error) => error.LastException switch
    {
        PipeTimeoutException pipeTimeout =>
            new TimeToConnectPublishTimeoutException("Timed out publishing the notification.", pipeTimeout),

        PipeOperationException { IsCancelled: true } pipeCancelled =>
            new TimeToConnectPublishTimeoutException("Pipe operation cancelled or timed out on read-write.", pipeCancelled),

        PipeServerException pipeServerException =>
            new TimeToConnectPublishException("Pipe operation handler on the other side threw an exception.", pipeServerException),

        PipeOperationException pipeOperation =>
            new TimeToConnectPublishNoWorkException($"Pipe does not work. Pipe broken: {pipeOperation.IsPipeBroken}.", pipeOperation),

        PipeInvalidOperationException pipeOperation =>
            new TimeToConnectPublishNoWorkException("Pipe operation handler not available on this pipe environment.", pipeOperation),

        PipeConnectRefusedException pipeNotConnected =>
            new TimeToConnectPublishNoWorkException($"Pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.", pipeNotConnected),

        PipeResponseException pipeResponse =>
            new TimeToConnectPublishNoWorkException("Pipe does not work. Pipe response invalid.", pipeResponse),

        _ =>
            new TimeToConnectPublishUnknownException(error.LastException)
    };
}
