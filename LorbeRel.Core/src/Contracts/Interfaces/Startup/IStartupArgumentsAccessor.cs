using LorbeRel.Core.Contracts.Models.Startup;

namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IStartupArgumentsAccessor
{
    /// <summary>
    /// The command line the app was started with, without the executable path.
    /// </summary>
    string[] ArgumentsCommandLine { get; }

    LaunchArguments InitialLaunchArguments { get; }
}
