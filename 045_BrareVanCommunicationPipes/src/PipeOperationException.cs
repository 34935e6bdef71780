using Microsoft.Extensions.Logging;
using System;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// Exceptions thrown from data operations over <see cref="PipeStreamConnected"/>
/// </summary>
public abstract partial class PipeOperationException : PipeException
{
    /// <summary>
    /// True if pipe is broken and will need reconnection.
    /// </summary>
    public bool IsPipeBroken { get; }

    /// <summary>
    /// True if user cancelled pipe operation with <see cref="CancellationTokenSource"/>.
    /// </summary>
    public bool IsCancelled { get; }

    /// <summary>
    /// True if reported by the crypto plugin as a corrupt pipe e.g. when handshake or building crypto keys failed
    /// </summary>
    public bool IsCryptoBroken { get; }

    /// <summary>
    /// Severity level of this exception.
    /// </summary>
    internal LogLevel LogLevel
    {
        // Cancellation is checked before breakage, so an operation that was cancelled and also
        // broke the pipe logs at Trace, not Warning.
        get
        {
            if (IsCancelled)
            {
                return LogLevel.Trace;
            }
            if (IsPipeBroken)
            {
                return LogLevel.Warning;
            }
            // Anything neither cancelled nor broken, including a crypto-broken pipe, falls through
            // to Error.
            return LogLevel.Error;
        }
    }

    /// <summary>
    /// Reuses the inner exception's message as this message and keeps the inner exception itself,
    /// so logs show the underlying I/O or .NET failure text.
    /// </summary>
    public PipeOperationException(Exception exception) : this(exception.Message, exception)
    {
    }
}

/// <summary>
/// Exception thrown on Windows when pipe connecting failed e.g. when <see cref="NamedPipeClientStream.ConnectAsync" /> failed.
/// </summary>
public sealed class PipeConnectException : PipeOperationException
{
    public PipeConnectException(Exception exception) : base(exception)
    {
    }
}

/// <summary>
/// Exception thrown on Windows when writing into pipe failed e.g. when <see cref="NamedPipeClientStream.WriteAsync(byte[], int, int)" /> failed.
/// </summary>
public sealed class PipeWriteException : PipeOperationException
{
    public PipeWriteException(Exception exception) : base(exception)
    {
    }
}

/// <summary>
/// Exception thrown on Windows when waiting for pipe drain failed e.g. when <see cref="NamedPipeClientStream.WaitForPipeDrainAsync" /> failed.
/// </summary>
public sealed class PipeDrainException : PipeOperationException
{
    public PipeDrainException(Exception exception) : base(exception)
    {
    }
}

/// <summary>
/// Exception thrown on Windows when reading from pipe failed e.g. when some .NET call under <see cref="PipeStreamExclusive.TryRead{TRequest}(IPrivateReadWrite, CancellationToken)" /> failed.
/// </summary>
public sealed class PipeReadException : PipeOperationException
{
    /// <summary>
    /// Wraps the text in a plain Exception so that both constructors go through the same base path
    /// that takes an inner exception.
    /// </summary>
    public PipeReadException(string message) : base(new Exception(message))
    {
    }

    public PipeReadException(Exception exception) : base(exception)
    {
    }
}
