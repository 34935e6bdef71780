/*
 * Turns a pipe failure into a typed exception by matching on the PipeError's last exception. The
 * base FromPipeError sorts errors into timeout, operation and unknown subclasses. The storage
 * subclass hides it with a new static method that first looks for a server-side error. Because the
 * storage method hides rather than overrides, which mapping runs depends on the class name the
 * call is written against.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.Exceptions;

public abstract class ThreatProtectionLiteException(string message, Exception ex) : Exception(message, ex)
{
    /// <summary>
    /// Arm order matters: the IsCancelled arm must come before the general PipeOperationException
    /// arm, or cancelled read-writes would be reported as operation failures instead of timeouts. A
    /// null LastException matches no type pattern and falls through to the unknown type with a null
    /// inner exception.
    /// </summary>
    public static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom) =>
        error.LastException switch
        {
            PipeTimeoutException pipeTimeout =>
                new ThreatProtectionLiteTimeoutException($"Timed out waiting, {symptom}", pipeTimeout),
            PipeOperationException pipeOperation when pipeOperation.IsCancelled =>
                new ThreatProtectionLiteTimeoutException($"Timed out on pipe read-write, {symptom}", pipeOperation),
            PipeOperationException pipeOperation =>
                new ThreatProtectionLiteOperationException($"Operation disrupted, pipe broken: {pipeOperation.IsPipeBroken}, {symptom}", pipeOperation),
            PipeInvalidOperationException handlerMissing =>
                new ThreatProtectionLiteOperationException($"Operation handler missing, {symptom}", handlerMissing),
            PipeConnectRefusedException pipeConnect =>
                new ThreatProtectionLiteOperationException($"Pipe '{error.PipeName?.BaseName}' not connected, and was '{error.WasPipeAvailable}', {symptom}", pipeConnect),
            _ => new ThreatProtectionLiteUnknownException($"Uncategorized 'PipeError', {symptom}", error.LastException)
        };
}

public sealed class ThreatProtectionLiteTimeoutException(
    string message, Exception exception) : ThreatProtectionLiteException(message, exception);

public class ThreatProtectionLiteOperationException(
    string message, Exception exception) : ThreatProtectionLiteException(message, exception);

public sealed class ThreatProtectionLiteUnknownException(
    string message, Exception exception) : ThreatProtectionLiteException(message, exception);

public sealed class ThreatProtectionLiteStorageException(
    string message, Exception ex) : ThreatProtectionLiteException(message, ex)
{
    /// <summary>
    /// Only a PipeServerException is treated as a storage error: its reason goes into the message
    /// and the exception is passed to WithData. Any other error falls back to the base mapping.
    /// </summary>
    public new static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom) =>
        error.LastException is PipeServerException errorException
        ? new ThreatProtectionLiteStorageException($"Reason: {errorException.TryGetReason()}, {symptom}", errorException).WithData(errorException)
        : ThreatProtectionLiteException.FromPipeError(error, symptom);
}

public sealed class ThreatProtectionLiteTracingException(string message) : Exception(message);
