/*
 * Defines the exception hierarchy used across the pipe layer. Each exception copies a string
 * dictionary into Exception.Data and can carry log info for the process on the other end, attached
 * after construction. Each local subtype records its own class name under
 * OriginalExceptionTypeName so GetInfo reports it. PipeServerException instead takes the
 * dictionary and call frames from its caller and shows the server stack trace ahead of the local
 * one.
 */
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.PipeTypes.Trust;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.Communication.Pipes;

public abstract class PipeException : Exception
{
    public ProcessLogInfo? ForeignInfo { get; private set; }

    internal PipeException(string message, Exception? exception, IReadOnlyDictionary<string, string> info) : base(message, exception)
    {
        foreach (KeyValuePair<string, string> pair in info)
        {
            // Indexer assignment, so a repeated key overwrites instead of throwing.
            Data[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Mutates and returns this instance so it can be applied inline; a later call replaces earlier
    /// info.
    /// </summary>
    internal PipeException WithForeignInfo(ProcessLogInfo info)
    {
        this.ForeignInfo = info;
        return this;
    }
}

public sealed class PipeInvalidOperationException : PipeException
{
    public PipeInvalidOperationException(string message)
        : base(message, null, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeInvalidOperationException) }) { }
}

public sealed class PipeNullJsonException : PipeException
{
    public PipeNullJsonException(string message)
    : base(message, null, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeNullJsonException) }) { }
}

public sealed class PipeResponseException : PipeException
{
    public PipeResponseException(string message)
    : base(message, null, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeResponseException) }) { }
}

public sealed class PipeTimeoutException : PipeException
{
    public PipeTimeoutException(string message)
    : base(message, null, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeTimeoutException) }) { }
}


public sealed class PipeConnectRefusedException : PipeException
{
    public PipePublicName Name { get; }
    public ConnectErrorInfo[] Errors { get; }

    /// <summary>
    /// The message embeds the connect trail, and the array is kept as given so the logging
    /// extension can format it again.
    /// </summary>
    public PipeConnectRefusedException(PipePublicName name, ConnectErrorInfo[] errors)
        : base($"pipe '{name.BaseName}' refused the connection: {errors.ToConnectErrorTrailString()}", null, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeConnectRefusedException) })
    {
        Name = name;
        Errors = errors;
    }
}

#pragma warning disable SA1642 // Constructor summary documentation should begin with standard text
/// <summary>
/// This exception is used on the client side when the server side receives a <c>Signal.Error</c>.
/// </summary>
public sealed class PipeServerException : PipeException
{
    private const string StackTraceBoundary = "--- End of stack trace from previous location ---";

#pragma warning restore SA1642

    public string ServerStackTrace { get; }
    public MethodCallInfo[] CallFrames { get; }

    /// <summary>
    /// The info dictionary comes from the caller, so the recorded original type name is whatever
    /// the caller put in it.
    /// </summary>
    public PipeServerException(string message, string serverStackTrace, IReadOnlyDictionary<string, string> info, MethodCallInfo[] frames)
            : base(message, null, info)
    {
        ServerStackTrace = serverStackTrace;
        CallFrames = frames;
        this.StampStackTrace(frames);
    }

    /// <summary>
    /// Example: server trace "at A" and local trace "at B" render as "at A", the boundary line,
    /// then "at B". A null base trace leaves the result ending with the boundary and a newline.
    /// </summary>
    public override string StackTrace => ServerStackTrace + Environment.NewLine + StackTraceBoundary + Environment.NewLine + base.StackTrace;
}


internal sealed class PipeServeLoopException : PipeException
{
    public PipeServeLoopException(string message, Exception innerException)
    : base(message, innerException, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeServeLoopException) }) { }

    /// <summary>
    /// Prefers the inner exception's trace, then its own, then an empty string, so the property is
    /// never null.
    /// </summary>
    public override string StackTrace => InnerException?.StackTrace ?? base.StackTrace ?? String.Empty;
}


internal sealed class PipeRequestCancelException : PipeException
{
    public PipeRequestCancelException(string message, Exception innerException)
    : base(message, innerException, new Dictionary<string, string> { [ExceptionExtensionsForPipes.OriginalExceptionTypeName] = nameof(PipeRequestCancelException) }) { }
}
