/*
 * Turns a pipe error raised while publishing a security context change into one exception type.
 * Its message names the kind of failure, and it keeps the underlying exception as the inner one.
 */
using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.Security.UserData.Context;

internal sealed class SecurityContextChangedPublishException : Exception
{
    /// <summary>
    /// Private, so instances come only from FromPipeError.
    /// </summary>
    private SecurityContextChangedPublishException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Arms are tested in order, so a cancelled PipeOperationException gets the cancellation
    /// message before the general PipeOperationException arm sees it. An exception that matches no
    /// arm, including a null LastException, gets the uncategorized message.
    /// </summary>
    public static SecurityContextChangedPublishException FromPipeError(PipeError error) => error.LastException switch
    {
        PipeTimeoutException timeout => new("Timed out.", timeout),
        PipeOperationException { IsCancelled: true } cancelled => new(
            "Pipe operation cancelled or timed out on read-write.",
            cancelled),
        PipeServerException pipeServerException => new(
            "Pipe operation handler on the other side threw an exception.", pipeServerException),
        PipeOperationException pipeException =>
            new($"Pipe does not work. Pipe broken: {pipeException.IsPipeBroken}.", pipeException),
        PipeInvalidOperationException pipeInvalidOperationException =>
            new("Pipe operation handler not available.", pipeInvalidOperationException),
        PipeConnectRefusedException pipeConnectRefusedException =>
            new(
                $"Pipe not connected. Pipe '{error.PipeName?.BaseName}' was '{error.WasPipeAvailable}'.",
                pipeConnectRefusedException),
        _ => new("Uncategorized 'PipeError'.", error.LastException)
    };
}
