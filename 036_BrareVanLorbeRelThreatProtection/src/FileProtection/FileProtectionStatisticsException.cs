/*
 * Maps pipe errors from statistics requests. Every server-side failure becomes a
 * FileProtectionStatisticsException with the server's reason, or "unknown" when none is given, and
 * other pipe errors go to the generic FileProtectionException mapping.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public class FileProtectionStatisticsException(string message, Exception exception)
    : FileProtectionException(message, exception)
{
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        return error.LastException is PipeServerException serverException
            ? FromServerException(serverException, symptom, serverException.TryGetReason() ?? "unknown")
            : FileProtectionException.FromPipeError(error, symptom);
    }

    private static FileProtectionStatisticsException FromServerException(
        PipeServerException ex,
        string symptom,
        string reason)
    {
        // No reason is special-cased here, unlike in the start and stop mappings.
        return new FileProtectionStatisticsException($"Reason: {reason}, {symptom}", ex).WithData(ex);
    }
}
