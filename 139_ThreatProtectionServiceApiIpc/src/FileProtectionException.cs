using System;
using BrareVan.Communication.Pipes;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// A file protection message that could not reach a client; the pipe's own exception is the inner one.
/// </summary>
public class FileProtectionException(string message, Exception? inner) : Exception(message, inner)
{
    public static Exception FromPipeError(PipeError error) =>
        new FileProtectionException($"File protection message failed on pipe {error.PipeName}", error.LastException);
}
