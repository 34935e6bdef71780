using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Liberation.OS.Processing;

/// <summary>
/// The outcome of a finished process; ExitCode is null when it never ran to an end.
/// </summary>
public record ExecutionInfo(int? ExitCode, string Output, string ErrorOutput)
{
    public bool Succeeded => ExitCode == 0;
}

/// <summary>
/// Runs a process with its output captured, waiting at most TimeOut; a run that outlasts it is
/// killed and a TimeoutException is thrown.
/// </summary>
public class ProcessStarter
{
    public TimeSpan TimeOut { get; set; } = Timeout.InfiniteTimeSpan;

    /// <summary>
    /// Set where a program composes its services off Windows: every run goes to it instead of a
    /// process (the Windows tools are not there).
    /// </summary>
    public static Func<ProcessStartInfo, ExecutionInfo>? StandIn { get; set; }

    public ExecutionInfo Start(ProcessStartInfo startInfo)
    {
        if (StandIn is not null)
        {
            return StandIn(startInfo);
        }

        startInfo.UseShellExecute = false;
        startInfo.CreateNoWindow = true;
        startInfo.RedirectStandardOutput = true;
        startInfo.RedirectStandardError = true;

        using var process = Process.Start(startInfo);
        if (process is null)
        {
            return new ExecutionInfo(null, string.Empty, string.Empty);
        }

        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        if (!process.WaitForExit(TimeOut))
        {
            process.Kill(entireProcessTree: true);
            throw new TimeoutException($"{startInfo.FileName} did not exit within {TimeOut}");
        }

        return new ExecutionInfo(process.ExitCode, output.Result, error.Result);
    }

    /// <summary>
    /// Runs a tool by name with its arguments given one by one, without a time limit.
    /// </summary>
    public static Task<ExecutionInfo> RunSystemCommand(string fileName, IEnumerable<string> args, CancellationToken cancellationToken)
    {
        var startInfo = new ProcessStartInfo(fileName, args);
        return Task.Run(() => new ProcessStarter().Start(startInfo), cancellationToken);
    }
}

public static class ProcessStarterExtensions
{
    /// <summary>
    /// Runs a command line. The process gets the caller's token: an elevated run needs an elevated
    /// caller (the service), since elevation cannot be asked for with captured output.
    /// </summary>
    public static ExecutionInfo Cmd(this ProcessStarter starter, string fileName, bool elevated, string args)
    {
        return starter.Start(new ProcessStartInfo(fileName, args ?? string.Empty));
    }
}
