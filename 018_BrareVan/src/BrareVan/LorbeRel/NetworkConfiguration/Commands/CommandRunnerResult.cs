/*
 * Holds the program name, arguments, exit code and line-trimmed stdout and stderr of one process
 * run, with two checks that judge failure differently.
 */
namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public struct CommandRunnerResult
{
    public string ProgramName;
    public string Arguments;
    public int ExitCode;
    public string Output;
    public string Error;

    public CommandRunnerResult(string programName, string arguments, int exitCode, string outputTrimmed,
        string errorTrimmed)
    {
        ProgramName = programName;
        Arguments = arguments;
        ExitCode = exitCode;
        Output = outputTrimmed;
        Error = errorTrimmed;
    }

    /// <summary>
    /// True only when both streams are empty, so a successful command that prints anything reports
    /// false here.
    /// </summary>
    public bool NoError => string.IsNullOrEmpty(Output) && string.IsNullOrEmpty(Error);

    /// <summary>
    /// Returns true/false if the operation definitely resulted in an error.
    /// </summary>
    public bool IsDefinitelyError => (ExitCode != 0) || (!string.IsNullOrEmpty(Error));

    /// <summary>
    /// Exit code 0 with empty strings; the route loops return it as their Ok value.
    /// </summary>
    public static CommandRunnerResult Empty => new(string.Empty, string.Empty, 0, string.Empty, string.Empty);
}
