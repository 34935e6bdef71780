/*
 * Starts an executable through the shell with the runas verb, which asks Windows for elevation. It
 * returns a task that completes with the process exit code cast to AppExitCodes, or faults if the
 * start throws.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class AppStarter
{
    public Task<AppStarterResult> StartAndWaitUntilExitAsync(string executablePath)
    {
        var tcs = new TaskCompletionSource<AppStarterResult>();

        try
        {
            var startInfo = new ProcessStartInfo(executablePath)
            {
                UseShellExecute = true,
                Verb = "runas",
            };
            var process = Process.Start(startInfo);
            // Null means no new process was started, and this is reported as Failed rather than as
            // an error.
            if (process == null)
            {
                tcs.TrySetResult(new AppStarterResult(AppExitCodes.Failed));
                return tcs.Task;
            }

            process.EnableRaisingEvents = true;
            process.Exited += (s, e) =>
            {
                // The exit code maps straight onto the enum: 0 gives Exited, 1 gives
                // UnexpectedExit and 2 gives ActivatedAndExited.
                tcs.TrySetResult(new AppStarterResult((AppExitCodes)((Process)s!).ExitCode));
            };
        }
        catch (Exception ex)
        {
            tcs.TrySetException(ex);
        }

        return tcs.Task;
    }
}
