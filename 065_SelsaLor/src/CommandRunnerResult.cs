/*
 * Holds the outcome of one external program run, with its name, arguments, exit code and trimmed
 * output and error text, plus two derived checks.
 */
namespace SelsaLor
{
    public struct CommandRunnerResult
    {
        public string ProgramName;
        public string Arguments;
        public int ExitCode;
        public string Output;
        public string Error;

        public CommandRunnerResult(string programName, string arguments, int exitCode, string outputTrimmed, string errorTrimmed)
        {
            ProgramName = programName;
            Arguments = arguments;
            ExitCode = exitCode;
            Output = outputTrimmed;
            Error = errorTrimmed;
        }

        /// <summary>
        /// NoError ignores the exit code, so a run exiting with 1 and printing nothing gives
        /// NoError true and IsDefinitelyError true.
        /// </summary>
        public bool NoError => string.IsNullOrEmpty(Output) && string.IsNullOrEmpty(Error);
        public bool IsDefinitelyError => ExitCode != 0 || !string.IsNullOrEmpty(Error);
        public static CommandRunnerResult Empty => new CommandRunnerResult(string.Empty, string.Empty, 0, string.Empty, string.Empty);
    }
}
