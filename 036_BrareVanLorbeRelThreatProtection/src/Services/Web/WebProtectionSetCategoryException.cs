/*
 * Turns a pipe error from a category change into an exception. When the last exception is a
 * PipeServerException, its reason (or "unknown") is prefixed to the symptom and its data is
 * attached; any other error falls back to the base WebProtectionException mapping.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web
{
    public class WebProtectionSetCategoryException : WebProtectionException
    {
        public WebProtectionSetCategoryException(string message, Exception exception) : base(message, exception)
        {
        }

        public static WebProtectionException FromPipeError(PipeError error, string symptom)
        {
            return error.LastException is PipeServerException ex
                ? FromServerException(ex, symptom, ex.TryGetReason() ?? "unknown")
                : WebProtectionException.FromPipeError(error, symptom);
        }

        private static WebProtectionSetCategoryException FromServerException(PipeServerException ex, string symptom, string reason)
        {
            return new WebProtectionSetCategoryException($"Reason: {reason}, {symptom}", ex).WithData(ex);
        }
    }
}
