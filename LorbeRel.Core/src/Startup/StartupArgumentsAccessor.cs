using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;

namespace LorbeRel.Core.Startup;

public class StartupArgumentsAccessor : IStartupArgumentsAccessor
{
    public StartupArgumentsAccessor(IStartupArgsParser parser)
    {
        // The first element is the executable path.
        ArgumentsCommandLine = Environment.GetCommandLineArgs().Skip(1).ToArray();
        InitialLaunchArguments = parser.Parse<LaunchArguments>(ArgumentsCommandLine) ?? new LaunchArguments();
    }

    public string[] ArgumentsCommandLine { get; }

    public LaunchArguments InitialLaunchArguments { get; }
}
