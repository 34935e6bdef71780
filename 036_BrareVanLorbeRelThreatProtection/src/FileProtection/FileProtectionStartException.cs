/*
 * Classifies failures of the start request. A server-side error is mapped by its reason string
 * onto a hierarchy of start exceptions, and any other pipe error goes to the generic mapping. The
 * driver types nest, reboot-required under delete-failed under driver, so catching
 * FileProtectionStartDriverException also catches the two more specific cases.
 */
using System;
using BrareVan.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public class FileProtectionStartException(string message, Exception exception)
    : FileProtectionException(message, exception)
{
    public static new FileProtectionException FromPipeError(PipeError error, string symptom)
    {
        // A null reason becomes "unknown", which matches no named arm and yields a plain
        // FileProtectionStartException.
        return error.LastException is PipeServerException serverException
            ? FromServerException(serverException, symptom, serverException.TryGetReason() ?? "unknown")
            : FileProtectionException.FromPipeError(error, symptom);
    }

    private static FileProtectionStartException FromServerException(
        PipeServerException ex,
        string symptom,
        string reason)
    {
        // Exact reasons are tested before the StartsWith("Driver") arm; placed below it, both
        // driver-delete reasons would become generic driver exceptions. The prefix test is ordinal
        // and case-sensitive. A reason "DriverLoad" gives "Driver operation failed, reason:
        // DriverLoad, ...", while "driverLoad" reaches the last arm.
        return reason switch
        {
            "Null Token" => new FileProtectionStartNoTokenException($", {symptom}", ex).WithData(ex),
            "Settings Not Set" => new FileProtectionStartNoSettingsException($", {symptom}", ex).WithData(ex),
            "DriverDeleteServiceFailedRebootRequired" => new FileProtectionStartDriverRebootRequiredException(
                $"Driver unusable until reboot, {symptom}",
                ex).WithData(ex),
            "DriverDeleteServiceFailed" => new FileProtectionStartDriverDeleteFailedException(
                    $"Old driver service could not be deleted, {symptom}",
                    ex)
                .WithData(ex),
            _ when reason.StartsWith("Driver", StringComparison.Ordinal) =>
                new FileProtectionStartDriverException(
                        $"Driver operation failed, reason: {reason}, {symptom}",
                        ex)
                    .WithData(ex),
            _ => new FileProtectionStartException($"Reason: {reason}, {symptom}", ex).WithData(ex),
        };
    }
}

public sealed class FileProtectionStartNoTokenException(string message, Exception exception)
    : FileProtectionStartException(message, exception);

public sealed class FileProtectionStartNoSettingsException(string message, Exception exception)
    : FileProtectionStartException(message, exception);

public class FileProtectionStartDriverException(string message, Exception exception)
    : FileProtectionStartException(message, exception);

public class FileProtectionStartDriverDeleteFailedException(string message, Exception exception)
    : FileProtectionStartDriverException(message, exception);

public sealed class FileProtectionStartDriverRebootRequiredException(string message, Exception exception)
    : FileProtectionStartDriverDeleteFailedException(message, exception);
