/*
 * Maps pipe errors from quarantine requests. A server-side failure becomes a
 * FileProtectionQuarantineException whose message carries the server's reason, with WithData
 * applied. Any other pipe error uses the generic FileProtectionException mapping.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public class FileProtectionQuarantineException(string message, Exception ex) : FileProtectionException(message, ex)
{
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        if (error.LastException is PipeServerException serverException)
        {
            return new FileProtectionQuarantineException(
                    $"Reason: {serverException.TryGetReason()}, {symptom}",
                    serverException)
                .WithData(serverException);
        }

        return FileProtectionException.FromPipeError(error, symptom);
    }
}
