/*
 * Translates a PipeError from the pipe layer into one of a small set of web protection exception
 * types, so callers can tell timeouts, pipe operation failures, server-side failures and
 * uncategorized errors apart. Every instance is tagged with the feature "feature-tp" in its base
 * constructor. WebProtectionGetReferrersException hides the static factory to give server-side
 * failures of referrer queries their own type. It defers all other cases to the base factory.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

public abstract class WebProtectionException : Exception
{
    protected WebProtectionException(string message, Exception ex) : base(message, ex)
    {
        this.TryAddFeature(_ => "feature-tp");
    }

    public static WebProtectionException FromPipeError(PipeError error, string symptom)
    {
        // The switch reads LastException; a null one matches no type pattern and lands in the
        // default case with a null inner exception.
        switch (error.LastException)
        {
            case PipeTimeoutException t:
                return new WebProtectionTimeoutException($"Timed out waiting, {symptom}", t);
            // This cancelled case must stay above the general PipeOperationException case, or
            // cancellations would be reported as broken-pipe operation failures instead of
            // timeouts.
            case PipeOperationException { IsCancelled: true } o:
                return new WebProtectionTimeoutException($"Timed out on pipe read-write, {symptom}", o);
            case PipeOperationException o:
                return new WebProtectionOperationException(
                    $"Operation disrupted, pipe broken: {o.IsPipeBroken}, {symptom}", o);
            case PipeInvalidOperationException o:
                return new WebProtectionOperationException($"Operation handler missing, {symptom}", o);
            case PipeConnectRefusedException o:
                // PipeName may be null, in which case the quotes come out empty.
                var message = $"Pipe '{error.PipeName?.BaseName}' " +
                              $"not connected, and was '{error.WasPipeAvailable}', " +
                              $"{symptom}";
                return new WebProtectionOperationException(message, o);
            case PipeServerException o:
                return new WebProtectionServerException(
                        $"Server-side failure, reason: {o.TryGetReason() ?? "unknown"}, {symptom}", o)
                    .WithData(o);
            default:
                return new WebProtectionUnknownException(
                    $"Uncategorized '{nameof(PipeError)}', {symptom}", error.LastException);
        }
    }
}

public sealed class WebProtectionTimeoutException(string message, Exception exception) : WebProtectionException(message, exception)
{
}

public class WebProtectionOperationException(string message, Exception exception) : WebProtectionException(message, exception)
{
}

public sealed class WebProtectionServerException(string message, Exception exception) : WebProtectionException(message, exception)
{
}

public sealed class WebProtectionUnknownException(string message, Exception exception) : WebProtectionException(message, exception)
{
}

public class WebProtectionGetReferrersException : WebProtectionException
{
    public WebProtectionGetReferrersException(string message, Exception exception) : base(message, exception)
    {
    }

    /// <summary>
    /// Declared with new rather than overriding, since static members cannot be virtual. It only
    /// applies when called through this type's name, as GetReferrers and GetReferrersLimited do.
    /// </summary>
    public new static WebProtectionException FromPipeError(PipeError error, string symptom)
    {
        switch (error.LastException)
        {
            case PipeServerException ex:
                return FromServerException(ex, symptom, ex.TryGetReason() ?? "unknown");
            default:
                return WebProtectionException.FromPipeError(error, symptom);
        }
    }

    private static WebProtectionGetReferrersException FromServerException(
        PipeServerException ex,
        string symptom,
        string reason)
    {
        return new WebProtectionGetReferrersException($"Reason: {reason}, {symptom}", ex).WithData(ex);
    }
}
