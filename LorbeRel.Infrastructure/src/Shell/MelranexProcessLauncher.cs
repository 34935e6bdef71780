using System.Diagnostics;
using BrareVan.AppHost.Common.FileSigning;
using BrareVan.LorbeRel.Shell.Abstractions;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Shell;

/// <summary> Starts a program only when its file is validly signed; otherwise nothing is started (null). </summary>
public class MelranexProcessLauncher(ILogger<MelranexProcessLauncher> logger) : IMelranexProcessLauncher
{
    public Process? ShellExecuteWithValidation(string path, string args, ShellExecuteVerb verb) =>
        Start(new ProcessStartInfo(path, args) { UseShellExecute = true, Verb = verb.ToString().ToLowerInvariant() });

    public Process? LaunchWithValidation(string path, string args) =>
        Start(new ProcessStartInfo(path, args) { UseShellExecute = false });

    public int? LaunchWithValidationAndWait(string path, string args) =>
        LaunchWithValidationAndWait(new ProcessStartInfo(path, args) { UseShellExecute = false }, Timeout.InfiniteTimeSpan);

    public int? LaunchWithValidationAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout)
    {
        using var process = Start(processStartInfo);
        return process != null && process.WaitForExit(timeout) ? process.ExitCode : null;
    }

    private Process? Start(ProcessStartInfo processStartInfo)
    {
        if (!FileSigningValidator.IsValidSignature(processStartInfo.FileName))
        {
            logger.LogError("Not starting {Path}: its file is not validly signed", processStartInfo.FileName);
            return null;
        }

        return Process.Start(processStartInfo);
    }
}
