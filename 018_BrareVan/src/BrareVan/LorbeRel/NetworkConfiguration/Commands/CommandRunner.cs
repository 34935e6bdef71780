/*
 * Runs an external program through ProcessLauncher after logging the command line, and turns the
 * outcome into a Result. The process runs synchronously, so the returned task is already complete.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public class CommandRunner : ICommandRunner
{
    private readonly ILogger<CommandRunner> _logger;

    public CommandRunner(ILogger<CommandRunner> logger)
    {
        _logger = logger;
    }

    public async Task<Result<CommandRunnerResult>> RunCommand(string fileName, string arguments)
    {
        var result = LaunchCommand(fileName, arguments);

        // A run with exit code 0 that writes any text to stderr still counts as an error, so the
        // caller gets a CommandRunnerError with code CommandLine.
        if (!result.IsDefinitelyError)
        {
            return ResultExtensions.OkResult(result);
        }

        return await Task.FromResult(Result<CommandRunnerResult>.ErrorObject(
            new CommandRunnerError(result), ErrorCode.CommandLine));
    }

    public CommandRunnerResult LaunchCommand(string fileName, string arguments)
    {
        _logger.LogInformation("Running command: {fileName} {arguments}", fileName, arguments);
        return ProcessLauncher.Run(fileName, arguments);
    }
}
