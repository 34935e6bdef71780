using System.Diagnostics;

using Microsoft.Extensions.Logging;

using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public static class ProcessLauncher
{
    /// <summary>
    /// Trims the output properly, without taking the heed.
    /// </summary>
    /// <param name="output">Output to split into lines</param>
    /// <returns>Trimmed output</returns>
    private static string TrimmedSplit(string output)
    {
        // The output is split on CRLF only, and blank and whitespace-only lines are dropped.
        string[] lineArray = output.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries)
            .Select(row => row.Trim())
            .Where(row => row.Length > 0).ToArray();
        var outputLine = string.Join(Environment.NewLine, lineArray);

        if (!string.IsNullOrWhiteSpace(outputLine))
        {
            return outputLine;
        }

        return string.Empty;
    }

    public static CommandRunnerResult Run(string programName, string arguments)
    {
        Process proc = new()
        {
            StartInfo = new ProcessStartInfo(programName, arguments)
            {
                CreateNoWindow = false,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            }
        };
        proc.Start();
        // Both streams are drained while the process runs, so a full pipe buffer cannot block
        // the child before it exits.
        Task<string> errorTask = proc.StandardError.ReadToEndAsync();
        string rawOutput = proc.StandardOutput.ReadToEnd();
        proc.WaitForExit();

        // Each stream's output is trimmed and blank lines removed, so whitespace-only stderr
        // counts as no error.
        string output = TrimmedSplit(rawOutput);

        string error = TrimmedSplit(errorTask.GetAwaiter().GetResult());

        return new CommandRunnerResult(programName, arguments, proc.ExitCode, output, error);
    }
}
