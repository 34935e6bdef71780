/*
 * Maps a pipe error raised while starting web protection to a typed exception, so callers can
 * catch driver, reboot and missing-token failures separately. The reason string of a
 * PipeServerException selects the subclass, and other errors go to the base WebProtectionException
 * mapping. The subclasses form a chain, so catching WebProtectionStartDriverException also catches
 * the delete-failed and reboot-required cases.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web
{
    public class WebProtectionStartException : WebProtectionException
    {
        public WebProtectionStartException(string message, Exception exception) : base(message, exception)
        {
        }

        public static WebProtectionException FromPipeError(PipeError error, string symptom)
        {
            return error.LastException is PipeServerException ex
                ? FromServerException(ex, symptom, ex.TryGetReason() ?? "unknown")
                : WebProtectionException.FromPipeError(error, symptom);
        }

        /// <summary>
        /// Exact reason strings are matched before the StartsWith("Driver") arm, so
        /// "DriverDeleteServiceFailed" gets its own type instead of the generic driver one. A null
        /// reason has already become "unknown" in FromPipeError and lands in the default arm. For
        /// example, a reason such as "DriverX" matches only the prefix arm and yields
        /// WebProtectionStartDriverException. The prefix test is ordinal, so case matters.
        /// </summary>
        [Obsolete("Not to be used outside of this class")]
        private static WebProtectionStartException FromServerException(PipeServerException ex, string symptom, string reason) =>
            reason switch
            {
                "Null Token" =>
                    new WebProtectionStartNoTokenException($", {symptom}", ex).WithData(ex),
                "DriverDeleteServiceFailedRebootRequired" =>
                    new WebProtectionStartDriverRebootRequiredException($"Driver unusable until reboot, {symptom}", ex)
                        .WithData(ex),
                "DriverDeleteServiceFailed"
                    => new WebProtectionStartDriverDeleteFailedException($"Old driver service could not be deleted, {symptom}", ex)
                        .WithData(ex),
                _ when reason.StartsWith("Driver", StringComparison.Ordinal)
                    => new WebProtectionStartDriverException($"Driver operation failed, reason: {reason}, {symptom}", ex)
                        .WithData(ex),
                _ => new WebProtectionStartException($"Reason: {reason}, {symptom}", ex).WithData(ex)
            };
    }

    public sealed class WebProtectionStartNoTokenException : WebProtectionStartException
    {
        public WebProtectionStartNoTokenException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }

    public class WebProtectionStartDriverException : WebProtectionStartException
    {
        public WebProtectionStartDriverException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }

    public class WebProtectionStartDriverDeleteFailedException : WebProtectionStartDriverException
    {
        public WebProtectionStartDriverDeleteFailedException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }

    /// <summary>
    /// Derives from the delete-failed type, so a handler for delete failures also receives
    /// reboot-required ones.
    /// </summary>
    public sealed class WebProtectionStartDriverRebootRequiredException : WebProtectionStartDriverDeleteFailedException
    {
        public WebProtectionStartDriverRebootRequiredException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
