/*
 * Carries a server-side failure (message, stack trace text, extra info entries and call frames) as
 * a value, and turns it back into a PipeServerException through IntoException.
 */
using System.Collections.Generic;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.Communication.Pipes.Common;

public record struct ErrorInfo(
    string Message,
    string ServerStackTrace,
    Dictionary<string, string> Info,
    MethodCallInfo[] Frames)
{
    public readonly PipeServerException IntoException()
    {
        return new PipeServerException(Message, ServerStackTrace, Info, Frames);
    }
}
