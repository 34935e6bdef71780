/*
 * Process launcher contract: opens a Uri, shell-executes with a ShellExecuteVerb, or launches by
 * path or ProcessStartInfo. Launch methods return a nullable Process, and the AndWait variants
 * return a nullable int, one of them bounded by a timeout.
 */
using System;
using System.Diagnostics;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IProcessLauncher
{
    void LaunchValidWeblink(Uri validUri);

    Process? ShellExecute(string path, string args, ShellExecuteVerb verb);

    Process? Launch(string path, string args);

    Process? Launch(ProcessStartInfo processStartInfo);

    int? LaunchAndWait(string path, string args);

    int? LaunchAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout);
}
