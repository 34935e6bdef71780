/*
 * Contract for running a program: RunCommand wraps the outcome in a Result, and LaunchCommand
 * returns the raw outcome.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public interface ICommandRunner
{
    Task<Result<CommandRunnerResult>> RunCommand(string fileName, string arguments);

    CommandRunnerResult LaunchCommand(string fileName, string arguments);
}
