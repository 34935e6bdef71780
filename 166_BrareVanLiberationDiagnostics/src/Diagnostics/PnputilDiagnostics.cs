/*
 * Runs pnputil from the system folder without elevation and returns its output as lines. With
 * fullInformation set it runs the full enumeration; otherwise it lists only network-class devices
 * with their IDs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Processing;
using static BrareVan.Liberation.OS.Processing.ProcessStarterExtensions;
using Environment = System.Environment;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class PnputilDiagnostics : IDiagnostics
{
    private readonly bool _fullInformation;

    public PnputilDiagnostics(bool fullInformation)
    {
        _fullInformation = fullInformation;
    }

    public async Task<IEnumerable<string>> Output()
    {
        string argument = _fullInformation ? "-e" : "-enum-devices -Class Net -ids";
        string sysPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

        return ExecuteWithLog(sysPath + @"\pnputil.exe", false, argument);
    }

    private IEnumerable<string> ExecuteWithLog(string command, bool elevated, string args)
    {
        var executionInfo = new ProcessStarter() { TimeOut = System.TimeSpan.FromMinutes(2) }
            .Cmd(command, elevated, args);

        // No exit code is treated as not run, so only a failure line with the command and
        // arguments is returned.
        if (!executionInfo.ExitCode.HasValue)
        {
            yield return $"Failed to execute {command} {args}";
            yield break;
        }

        // Standard output and error output are both always returned, possibly empty; the error
        // header and the exit code are added only when the run did not succeed.
        yield return executionInfo.Output;
        if (!executionInfo.Succeeded)
        {
            yield return $"ERROR OUTPUT: ";
        }

        yield return executionInfo.ErrorOutput;
        if (!executionInfo.Succeeded)
        {
            yield return $"Exit code: {executionInfo.ExitCode}";
        }
    }
}
