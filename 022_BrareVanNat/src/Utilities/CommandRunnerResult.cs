/*
 * Carries the outcome of one external command, with trimmed output and error text. NoError is true
 * only when both texts are empty, so a command that prints normal output is not NoError.
 * IsDefinitelyError is true for any nonzero exit code or any error text. CommandReport formats all
 * fields into four lines for logging.
 */
using System.Text;

namespace BrareVan.Nat.Utilities;

public struct CommandRunnerResult(string programName, string arguments, 
    int exitCode, string outputTrimmed, string errorTrimmed)
{
    public string ProgramName = programName;
    public string Arguments = arguments;
    public int ExitCode = exitCode;
    public string Output = outputTrimmed;
    public string Error = errorTrimmed;

    public bool NoError => string.IsNullOrEmpty(Output) && string.IsNullOrEmpty(Error);
    public bool IsDefinitelyError => ExitCode != 0 || !string.IsNullOrEmpty(Error);

    public static CommandRunnerResult Empty => new(string.Empty, string.Empty, 0, string.Empty, string.Empty);

    public string CommandReport()
    {
        return new StringBuilder()
            .AppendLine($"Command: '{ProgramName} {Arguments}'.")
            .AppendLine($"Output: '{Output}'.")
            .AppendLine($"Error: '{Error}'.")
            .AppendLine($"Exit Code: {ExitCode}.")
            .ToString();
    }
}
