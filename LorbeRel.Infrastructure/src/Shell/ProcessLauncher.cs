using System.Diagnostics;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace LorbeRel.Infrastructure.Shell;

/// <summary>
/// Starts processes directly, or through the shell for links and verbs.
/// </summary>
public class ProcessLauncher : IProcessLauncher
{
    public void LaunchValidWeblink(Uri validUri) =>
        Process.Start(new ProcessStartInfo(validUri.AbsoluteUri) { UseShellExecute = true })?.Dispose();

    public Process? ShellExecute(string path, string args, ShellExecuteVerb verb) =>
        Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = true, Verb = verb.ToString().ToLowerInvariant() });

    public Process? Launch(string path, string args) => Launch(new ProcessStartInfo(path, args) { UseShellExecute = false });

    public Process? Launch(ProcessStartInfo processStartInfo) => Process.Start(processStartInfo);

    public int? LaunchAndWait(string path, string args) =>
        LaunchAndWait(new ProcessStartInfo(path, args) { UseShellExecute = false }, Timeout.InfiniteTimeSpan);

    public int? LaunchAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout)
    {
        using var process = Process.Start(processStartInfo);
        return process is not null && process.WaitForExit(timeout) ? process.ExitCode : null;
    }
}
