/*
 * Holds a pipe reply as either a string value or an ErrorInfo, with a null Value meaning failure.
 * The Ok and ServerError factories build the two shapes. AsResult turns a reply into a Result for
 * the caller.
 */
using System;
using System.Diagnostics;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.Communication.Pipes.Common;

public record struct IpcResponse(string? Value, ErrorInfo? ErrorInfo)
{
    /// <summary>
    /// A fixed reply whose value is the text "NOP".
    /// </summary>
    public static readonly IpcResponse Nop = new(Value: "NOP", ErrorInfo: null);
    /// <summary>
    /// One shared instance with an empty string value, returned by the parameterless Ok.
    /// </summary>
    private static readonly IpcResponse _ok = new(Value: string.Empty, ErrorInfo: null);

    /// <summary>
    /// If Value is set, valueFunc decides the result, even when ErrorInfo is also present. If Value
    /// is null, the ErrorInfo becomes a PipeServerException. If both are null, a
    /// PipeResponseException is returned instead.
    /// </summary>
    public readonly Result<T, PipeException> AsResult<T>(Func<string, Result<T, PipeException>> valueFunc)
    {
        if (Value is null)
        {
            return ErrorInfo?.IntoException()
                     ?? (PipeException)new PipeResponseException("Both value and ErrorInfo null. Should be validated early and unreachable here.").WithMelranexStackTrace();
        }

        return valueFunc(Value);
    }

    public static IpcResponse Ok()
    {
        return _ok;
    }

    public static IpcResponse Ok(string payload)
    {
        return new IpcResponse(payload, ErrorInfo: null);
    }

    public static IpcResponse ServerError(string errorMessage)
    {
        // StackTrace(1) skips this method's own frame, so the trace starts at the caller.
        return new IpcResponse(
            null,
            new ErrorInfo()
            {
                Message = errorMessage,
                ServerStackTrace = new StackTrace(1).ToString(),
                Info = new (),
                Frames = Array.Empty<MethodCallInfo>()
            });
    }

    /// <summary>
    /// Prefixes the message with the exception's type name. It falls back to the current stack when
    /// the exception carries no stack trace.
    /// </summary>
    public static IpcResponse ServerError(Exception ex)
    {
        return new IpcResponse(
            null,
            new ErrorInfo()
            {
                Message = $"{ex.GetType().GetReadableName()}: {ex.Message}",
                ServerStackTrace = ex.StackTrace
                    ?? new StackTrace(1).ToString(),
                Info = ExceptionExtensionsForPipes.GetInfo(ex),
                Frames = MethodCallInfo.FromException(ex, false)
            });
    }
}
