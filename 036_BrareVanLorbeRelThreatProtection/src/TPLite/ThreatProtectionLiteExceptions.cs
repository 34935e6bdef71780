/*
 * Translates pipe communication failures into a small family of exceptions that callers can catch
 * without referencing the pipe library. The base class's FromPipeError switches on
 * PipeError.LastException and builds a timeout, operation or unknown exception, appending the
 * caller's symptom text to each message. The daily-summary and toggle subclasses hide that method
 * with their own static version. It first handles a PipeServerException by wrapping it with its
 * reason and otherwise falls back to the base mapping. The bar-chart exception derives straight
 * from Exception and takes no part in the mapping.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.TPLite;

#pragma warning disable CA1032 // Add the required constructors
/// <summary>
/// Carries only a message with no inner exception, and is not a ThreatProtectionLiteException, so
/// handlers catching the base type do not see it.
/// </summary>
public sealed class ThreatProtectionLiteBarChartException : Exception
{
    public ThreatProtectionLiteBarChartException(string message)
        : base(message)
    { }
}

public sealed class ThreatProtectionLiteDailySummaryException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteDailySummaryException(string message, Exception ex) : base(message, ex)
    { }

    /// <summary>
    /// Declared with new, not override, so the version that runs depends on the type named at the
    /// call site; calling ThreatProtectionLiteException.FromPipeError directly never reaches the
    /// server-error branch below.
    /// </summary>
    public new static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        if (error.LastException is PipeServerException pipeServerException)
        {
            // The reason reported by the server goes first in the message, followed by the
            // symptom; the WithData call's return value is what the caller receives.
            return new ThreatProtectionLiteDailySummaryException(
                $"Reason: {pipeServerException.TryGetReason()}, {symptom}",
                pipeServerException).WithData(pipeServerException);
        }
        else
        {
            return ThreatProtectionLiteException.FromPipeError(error, symptom);
        }
    }
}

/// <summary>
/// Abstract, so instances only come from the concrete subclasses, and every one of them needs both
/// a message and an inner exception.
/// </summary>
public abstract class ThreatProtectionLiteException : Exception
{
    protected ThreatProtectionLiteException(string message, Exception ex) : base(message, ex)
    {
    }

    /// <summary>Remaps any 'PipeException' into 'ThreatProtectionLiteException',
    /// removing dependency on pipes.</summary>
    public static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        // Arms are tested in order, and the cancelled-operation pattern sits above the general
        // PipeOperationException arm so that cancellations map to a timeout. For example, a
        // cancelled operation with the symptom "loading stats" yields "Timed out on pipe
        // read-write, loading stats". Anything else, including a null LastException, falls to the
        // unknown arm.
        return error.LastException switch
        {
            PipeTimeoutException timeout => new ThreatProtectionLiteTimeoutException(
                $"Timed out waiting, {symptom}", timeout),
            PipeOperationException { IsCancelled: true } cancel => new ThreatProtectionLiteTimeoutException(
                $"Timed out on pipe read-write, {symptom}", cancel),
            PipeOperationException operation => new ThreatProtectionLiteOperationException(
                $"Operation disrupted, pipe broken: {operation.IsPipeBroken}, {symptom}", operation),
            PipeInvalidOperationException invalid => new ThreatProtectionLiteOperationException(
                $"Operation handler missing, {symptom}", invalid),
            PipeConnectRefusedException refused => new ThreatProtectionLiteOperationException(
                $"Pipe '{error.PipeName?.BaseName}' not connected, and was '{error.WasPipeAvailable}', {symptom}", refused),
            _ => new ThreatProtectionLiteUnknownException(
                $"Uncategorized 'PipeError', {symptom}", error.LastException)
        };
    }
}

public sealed class ThreatProtectionLiteTimeoutException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteTimeoutException(string message, Exception exception) : base(message, exception)
    { }
}

public class ThreatProtectionLiteOperationException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteOperationException(string message, Exception exception) : base(message, exception)
    { }
}

public sealed class ThreatProtectionLiteUnknownException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteUnknownException(string message, Exception exception) : base(message, exception)
    { }
}

public sealed class ThreatProtectionLiteToggleException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteToggleException(string message, Exception ex) : base(message, ex)
    { }

    /// <summary>
    /// Same shape as the daily-summary version, but the server-error case is wrapped in a toggle
    /// exception; other errors get the base mapping.
    /// </summary>
    public new static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        if (error.LastException is PipeServerException pipeServerException)
        {
            return new ThreatProtectionLiteToggleException(
                $"Reason: {pipeServerException.TryGetReason()}, {symptom}",
                pipeServerException).WithData(pipeServerException);
        }
        else
        {
            return ThreatProtectionLiteException.FromPipeError(error, symptom);
        }
    }
}
#pragma warning restore CA1032 // Add the required constructors
