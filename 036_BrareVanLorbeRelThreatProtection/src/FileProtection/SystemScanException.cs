/*
 * Maps errors from starting a system scan. Only a server error whose reason is exactly "Low
 * battery" becomes SystemScanStartLowBatteryException. Other server errors go to the generic
 * mapping and come back as FileProtectionServerException, not as a SystemScanStartException
 * subtype.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public abstract class SystemScanStartException(string message, Exception exception)
    : FileProtectionException(message, exception)
{
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        if (error.LastException is PipeServerException serverException
            && serverException.TryGetReason() == "Low battery")
        {
            return new SystemScanStartLowBatteryException($"Battery too low, {symptom}", serverException)
                .WithData(serverException);
        }

        return FileProtectionException.FromPipeError(error, symptom);
    }
}

public sealed class SystemScanStartLowBatteryException(string message, Exception exception)
    : SystemScanStartException(message, exception);
