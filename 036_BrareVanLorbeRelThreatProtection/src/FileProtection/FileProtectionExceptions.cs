/*
 * Maps pipe transport failures onto a small family of file-protection exception types, so callers
 * can catch by category instead of inspecting pipe errors. FromPipeError switches on the
 * PipeError's last exception and picks a timeout, operation, server or unknown exception, adding
 * the caller's symptom text to each message. Subclasses in sibling files hide FromPipeError with
 * their own version, which special-cases server errors and passes everything else back here.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

#nullable enable

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public abstract class FileProtectionException : Exception
{
    /// <summary>
    /// Every instance passes a selector yielding "feature-tp" to TryAddFeature, so each subclass
    /// gets the same tag without repeating the call.
    /// </summary>
    protected FileProtectionException(string message, Exception ex)
        : base(message, ex)
    {
        this.TryAddFeature(_ => "feature-tp");
    }

    public static FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        // Arms are tried from top to bottom. The cancelled PipeOperationException arm must stay
        // above the general one, or a cancelled read-write would be reported as an operation
        // failure instead of a timeout. A null LastException matches no type pattern, so it falls
        // to the last arm with a null inner exception.
        return error.LastException switch
        {
            PipeTimeoutException timeoutException => new FileProtectionTimeoutException(
                $"Timed out waiting, {symptom}",
                timeoutException),

            PipeOperationException { IsCancelled: true } opException => new FileProtectionTimeoutException(
                $"Timed out on pipe read-write, {symptom}",
                opException),

            PipeOperationException opException => new FileProtectionOperationException(
                $"Operation disrupted, pipe broken: {opException.IsPipeBroken}, {symptom}",
                opException),

            PipeInvalidOperationException invalidOpException => new FileProtectionOperationException(
                $"Operation handler missing, {symptom}",
                invalidOpException),

            PipeConnectRefusedException connFailure => new FileProtectionOperationException(
                $"Pipe '{error.PipeName?.BaseName}' not connected, and was '{error.WasPipeAvailable}', {symptom}",
                connFailure),

            PipeServerException serverException => new FileProtectionServerException(
                    $"Server-side failure, reason: {serverException.TryGetReason() ?? "unknown"}, {symptom}",
                    serverException)
                .WithData(serverException),

            _ => new FileProtectionUnknownException($"Uncategorized 'PipeError', {symptom}", error.LastException),
        };
    }
}

public sealed class FileProtectionTimeoutException(string message, Exception exception)
    : FileProtectionException(message, exception);

public class FileProtectionOperationException(string message, Exception exception)
    : FileProtectionException(message, exception);

public sealed class FileProtectionServerException(string message, Exception exception)
    : FileProtectionException(message, exception);

public sealed class FileProtectionUnknownException(string message, Exception exception)
    : FileProtectionException(message, exception);

public class FileProtectionHistoryException(string message, Exception ex) : FileProtectionException(message, ex)
{
    /// <summary>
    /// Declared with new, so it hides the base factory rather than overriding it, and the type
    /// named at the call site decides which mapping runs. Server errors become history exceptions
    /// that carry the server's reason.
    /// </summary>
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        return error.LastException is PipeServerException serverException
            ? new FileProtectionHistoryException(
                    $"Reason: {serverException.TryGetReason()}, {symptom}",
                    serverException)
                .WithData(serverException)
            : FileProtectionException.FromPipeError(error, symptom);
    }
}
