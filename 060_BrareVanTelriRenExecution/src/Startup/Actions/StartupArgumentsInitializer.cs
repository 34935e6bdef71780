/*
 * Startup action that initializes the startup arguments accessor. Weight 1 makes it the first
 * sequential action, so the feature config sync and the analytics start both run after it.
 */
using BrareVan.TelriRen.Shared.Startup;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public class StartupArgumentsInitializer : IStartupAction
{
    public int Weight => 1;

    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;

    public StartupArgumentsInitializer(IStartupArgumentsAccessor startupArgumentsAccessor)
    {
        _startupArgumentsAccessor = startupArgumentsAccessor;
    }

    public Task Execute()
    {
        _startupArgumentsAccessor.Initialize();
        return Task.CompletedTask;
    }
}
