/*
 * Entry point. It parses the arguments, builds a logger on the given log path and hands off to the
 * service or process restarter, whose result becomes the exit code. Parse errors give
 * InvalidArguments.
 */
using CommandLine;
using Restarter.Models;

namespace Restarter;

internal static class Program
{
    static int Main(string[] args)
    {
        var parserResult = Parser.Default.ParseArguments<Arguments>(args);
        // This starting value is returned only if neither callback runs.
        var returnCode = ReturnCodes.UnknownError;
        parserResult.WithParsed(
                (Arguments parsedArguments) =>
                {
                    var logger = new SimpleLogger(parsedArguments.LogPath);

                    // The service flag picks the restarter; without it, the name is treated as a
                    // process name.
                    if (!parsedArguments.IsWindowsService)
                    {
                        returnCode = ProcessRestarter.Restart(parsedArguments, logger);
                    }
                    else
                    {
                        returnCode = ServiceRestarter.Restart(parsedArguments, logger);
                    }
                })
            .WithNotParsed(
                errors =>
                {
                    returnCode = ReturnCodes.InvalidArguments;
                });

        return returnCode;
    }
}
