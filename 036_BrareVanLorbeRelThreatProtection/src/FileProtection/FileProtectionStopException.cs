/*
 * Maps pipe errors from stop requests: server-side failures become FileProtectionStopException,
 * and other errors go to the generic mapping.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public class FileProtectionStopException(string message, Exception exception)
    : FileProtectionException(message, exception)
{
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        return error.LastException is PipeServerException serverException
            ? FromServerException(serverException, symptom, serverException.TryGetReason() ?? "unknown")
            : FileProtectionException.FromPipeError(error, symptom);
    }

    private static FileProtectionStopException FromServerException(
        PipeServerException ex,
        string symptom,
        string reason)
    {
        // Both arms create the same type and differ only in the message. Reason "Not Initialized"
        // gives "Not initialized, nothing to stop, ...", a reason "Busy" would give "Reason: Busy,
        // ..." and a missing reason reads "Reason: unknown, ...".
        return reason switch
        {
            "Not Initialized" => new FileProtectionStopException(
                        $"Not initialized, nothing to stop, {symptom}",
                        ex)
                    .WithData(ex),
            _ => new FileProtectionStopException($"Reason: {reason}, {symptom}", ex).WithData(ex),
        };
    }
}
