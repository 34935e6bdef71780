/*
 * Turns pipe errors from deep-scan requests into deep-scan exceptions. FromPipeError hides the
 * inherited factory. When the pipe's last exception came from the server, the server's reason
 * string picks the exception type. Any other error goes to the general file-protection factory,
 * which is why the return type is the base exception.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection
{
    public class DeepScanException : FileProtectionException
    {
        public DeepScanException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public static new FileProtectionException FromPipeError(PipeError error, string symptom) =>
            error.LastException is PipeServerException serverException
                ? FromServerException(serverException, symptom, serverException.TryGetReason() ?? "unknown")
                : FileProtectionException.FromPipeError(error, symptom);

        private static DeepScanException FromServerException(PipeServerException ex, string symptom, string reason)
        {
            // Only the exact reason "Not Initialized" produces the narrower subtype, which callers
            // can catch apart from other deep-scan failures. Any other reason, including the
            // "unknown" fallback, is written into the message.
            return reason switch
            {
                "Not Initialized" => new DeepScanNotInitializedException(
                    $"Not initialized, nothing to stop, {symptom}", ex).WithData(ex),
                _ => new DeepScanException($"Reason: {reason}, {symptom}", ex).WithData(ex),
            };
        }
    }

    public class DeepScanNotInitializedException : DeepScanException
    {
        public DeepScanNotInitializedException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
