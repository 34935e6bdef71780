using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

public class WebProtectionStatisticsException(string message, Exception exception)
    : WebProtectionException(message, exception)
{
    /// <summary>
    /// Server failures become statistics errors, with "unknown" when there is no reason. Every
    /// other failure falls through to the generic mapping.
    /// </summary>
    public static new WebProtectionException FromPipeError(PipeError error, string symptom)
    {
        return error.LastException is PipeServerException serverException
            ? FromServerException(serverException, symptom, serverException.TryGetReason() ?? "unknown")
            : WebProtectionException.FromPipeError(error, symptom);
    }

    private static WebProtectionStatisticsException FromServerException(PipeServerException ex, string symptom, string reason)
    {
        return new WebProtectionStatisticsException($"Reason: {reason}, {symptom}", ex).WithData(ex);
    }
}
