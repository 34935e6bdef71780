/*
 * Process launcher contract taking a path and arguments or a ProcessStartInfo. Methods return a
 * nullable Process, or a nullable int for the AndWait variants, one of which also takes a timeout.
 */
using System;
using System.Diagnostics;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IMelranexProcessLauncher
{
    Process? ShellExecuteWithValidation(string path, string args, ShellExecuteVerb verb);

    Process? LaunchWithValidation(string path, string args);

    int? LaunchWithValidationAndWait(string path, string args);

    int? LaunchWithValidationAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout);
}
