/*
 * Runs an external program to completion and collects its exit code and its cleaned-up standard
 * output and error as a CommandRunnerResult. Both streams are redirected. Standard error is read
 * asynchronously while standard output is read to the end, so a full pipe on either side cannot
 * stall the child process. GetCommandAsOutput keeps only the output text.
 */
using System.Diagnostics;

namespace BrareVan.Nat.Utilities;

internal static class ProcessLauncher
{
    private static string TrimmedSplit(string output)
    {
        // Splits only on \r\n, trims each row, drops blank rows, then rejoins the rest with
        // Environment.NewLine. For example, "  a \r\n\r\n b" becomes "a" and "b" on two lines.
        var arrayWithStrings = output.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries)
            .Select(row => row.Trim())
            .Where(row => row.Length > 0)
            .ToArray();

        var joinedWithSingleNewLine = string.Join(Environment.NewLine, arrayWithStrings);
        return !string.IsNullOrWhiteSpace(joinedWithSingleNewLine) 
            ? joinedWithSingleNewLine
            : string.Empty;
    }
    
    public static CommandRunnerResult Run(string programName, string arguments)
    {
        var process = new Process
        {
            StartInfo = new ProcessStartInfo(programName, arguments)
            {
                CreateNoWindow = false,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            }
        };
        process.Start();

        var errorReading = process.StandardError.ReadToEndAsync();

        var output = TrimmedSplit(process.StandardOutput.ReadToEnd());

        // Waiting for exit before reading errorReading.Result makes sure the exit code is
        // available for the result.
        process.WaitForExit();

        var error = TrimmedSplit(errorReading.Result);

        return new CommandRunnerResult(programName, arguments, process.ExitCode, output, error);
    }
    
    public static string GetCommandAsOutput(string programName, string arguments)
    {
        return Run(programName, arguments).Output;
    }
}
