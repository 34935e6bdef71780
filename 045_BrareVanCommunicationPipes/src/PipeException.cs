using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// Thrown when there is problem with misconfiguration, client integration code or Pipe code has a bug.
/// We want to catch such issues before release, so we should escalate these exceptions immediately.
/// </summary>
internal class PipeInternalException : PipeException
{
    /// <summary>
    /// Tags the exception with its own type name under "OriginalExceptionType", so derived types
    /// such as PipeMissingKeyException all report as PipeInternalException in that entry.
    /// </summary>
    public PipeInternalException(string message) : base(message, null, new Dictionary<string, string> { { "OriginalExceptionType", nameof(PipeInternalException) } })
    { }
}

/// <summary>
/// Thrown when there is no value for <see cref="PipeData.PublicKeyKey"/> key in IPC <see cref="PipeData.Data"/> dictionary.
/// Indicates that data might have been altered.
/// </summary>
internal sealed class PipeMissingKeyException : PipeInternalException
{
    /// <summary>
    /// Adds no state of its own; it differs from PipeInternalException only by type, which lets
    /// callers catch a missing key separately.
    /// </summary>
    public PipeMissingKeyException(string message) : base(message)
    { }
}

/// <summary>
/// Thrown when connecting process could not be determined from <see cref="NamedPipeServerStream.SafePipeHandle" />
/// </summary>
internal sealed class PipeUnknownProcessException : PipeInternalException
{
    public PipeUnknownProcessException(string message) : base(message)
    { }
}

/// <summary>
/// Thrown when connection appeared to be from unauthorized process
/// </summary>
internal sealed class PipeUntrustedProcessException : PipeInternalException
{
    public PipeUntrustedProcessException(string message) : base(message)
    { }
}

/// <summary>
/// Thrown from <see cref="Interceptor.IPipeInterceptor.Modify(PipeSerializable)" />.
/// </summary>
internal sealed class PipeNullMessageException : PipeInternalException
{
    public PipeNullMessageException(string message) : base(message)
    { }
}

/// <summary>
/// Thrown when the assembly of message type passed from the client is different from the one referenced in code.
/// </summary>
public class PipeMisconfiguredException : Exception
{
    /// <summary>
    /// Derives directly from Exception rather than PipeException, so handlers that catch
    /// PipeException will not catch this one.
    /// </summary>
    public PipeMisconfiguredException(string message) : base(message)
    { }
}

/// <summary>
/// Thrown when incoming request payload is negative.
/// </summary>
public class PipePayloadIsNegativeException : PipeException
{
    /// <summary>
    /// The "OriginalExceptionType" entry is written as the literal "PipePayloadTooLargeException",
    /// not this class's name, so anything keyed on that value groups negative payloads with
    /// oversized ones.
    /// </summary>
    public PipePayloadIsNegativeException(string message) : base(message, null, new Dictionary<string, string> { { "OriginalExceptionType", "PipePayloadTooLargeException" } })
    { }
}
