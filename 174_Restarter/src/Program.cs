/*
 * Entry point that parses the options and hands them to the service or process restarter,
 * returning that restarter's code as the exit code. Parse errors give InvalidArguments.
 */
using Restarter.Models;
using CommandLine;

namespace Restarter
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var parsedArguments = Parser.Default.ParseArguments<Arguments>(args);

            var returnCode = ReturnCodes.UnknownError;
            parsedArguments
                .WithParsed(parsedArguments =>
                {
                    // The service flag selects ServiceController-based restarting; otherwise
                    // processes are matched by name.
                    if (!parsedArguments.IsWindowsService)
                    {
                        returnCode = ProcessRestarter.Restart(parsedArguments);
                        return;
                    }

                    returnCode = ServiceRestarter.Restart(parsedArguments);
                })
                .WithNotParsed(errors => { returnCode = ReturnCodes.InvalidArguments; });

            return returnCode;
        }
    }
}
