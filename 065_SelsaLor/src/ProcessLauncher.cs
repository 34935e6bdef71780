/*
 * Runs an external program without a shell and with standard output and error redirected, and
 * reads both streams line by line until they end. It then waits for exit, cleans both texts with
 * TrimmedSplit and returns them with the exit code as a CommandRunnerResult.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace SelsaLor
{
    internal static class ProcessLauncher
    {
        /// <summary>
        /// Splits on CRLF, trims each line, drops blank ones and rejoins with Environment.NewLine;
        /// "  a \r\n\r\n b\r\n" becomes "a", newline, "b", and all-blank input gives an empty
        /// string.
        /// </summary>
        private static string TrimmedSplit(string output)
        {
            string[] trimmedLines = output.Split(new string[1]
            {
                "\r\n"
            }, StringSplitOptions.RemoveEmptyEntries).Select(row => row.Trim())
                .Where(row => row.Length > 0).ToArray();
            var outputTrimmed = string.Join(Environment.NewLine, trimmedLines);
            if (!string.IsNullOrWhiteSpace(outputTrimmed))
                return outputTrimmed;

            return string.Empty;
        }

        public static CommandRunnerResult Run(string programName, string arguments)
        {
            var outputString = "";
            var errorString = "";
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
            // Standard output is drained on a background task while standard error is read here,
            // so neither redirected pipe fills up and stalls the child process.
            var outputReader = Task.Run(() =>
            {
                while (!process.StandardOutput.EndOfStream)
                {
                    var line = process.StandardOutput.ReadLine();
                    outputString += line + "\r\n";
                }
            });

            while (!process.StandardError.EndOfStream)
            {
                var line = process.StandardError.ReadLine();
                errorString += line + "\r\n";
            }
            outputReader.Wait();

            process.WaitForExit();
            var outputTrimmed = TrimmedSplit(outputString);
            var errorTrimmed = TrimmedSplit(errorString);
            return new CommandRunnerResult(programName, arguments, process.ExitCode, outputTrimmed, errorTrimmed);
        }
    }
}
