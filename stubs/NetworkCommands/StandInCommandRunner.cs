// Stand-in for the Windows route.exe and netsh.exe that CommandRunner launches: "route ADD/DELETE"
// change a route table kept in memory (Routes), "netsh" commands are accepted and recorded (Commands).
// AddNetworkConfigurationServices picks it when !OperatingSystem.IsWindows().
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public class StandInCommandRunner : ICommandRunner
{
    private readonly object _lock = new();

    /// <summary>Routes as "destination mask gateway [if index]".</summary>
    public List<string> Routes { get; } = [];

    public List<string> Commands { get; } = [];

    public Task<Result<CommandRunnerResult>> RunCommand(string fileName, string arguments)
    {
        var result = LaunchCommand(fileName, arguments);
        return Task.FromResult(result.IsDefinitelyError
            ? Result<CommandRunnerResult>.ErrorObject(new CommandRunnerError(result), ErrorCode.CommandLine)
            : result.OkResult());
    }

    public CommandRunnerResult LaunchCommand(string fileName, string arguments)
    {
        lock (_lock)
        {
            Commands.Add($"{fileName} {arguments}");
            if (fileName.Equals("netsh", StringComparison.OrdinalIgnoreCase))
                return new(fileName, arguments, 0, "Ok.", string.Empty);
            if (!fileName.Equals("route", StringComparison.OrdinalIgnoreCase))
                return new(fileName, arguments, 1, string.Empty, $"'{fileName}' is not recognized.");

            var words = arguments.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var route = string.Join(' ', words.Skip(1).Where(w => !w.Equals("MASK", StringComparison.OrdinalIgnoreCase)));
            if (words[0].Equals("ADD", StringComparison.OrdinalIgnoreCase))
            {
                if (Routes.Contains(route))
                    return new(fileName, arguments, 1, string.Empty, "The route addition failed: The object already exists.");
                Routes.Add(route);
                return new(fileName, arguments, 0, " OK!", string.Empty);
            }

            // DELETE with only a destination removes every route to it.
            var removed = Routes.RemoveAll(r => r == route || (words.Length == 2 && r.Split(' ')[0] == route));
            return removed > 0
                ? new(fileName, arguments, 0, " OK!", string.Empty)
                : new(fileName, arguments, 1, string.Empty, "The route deletion failed: Element not found.");
        }
    }
}
