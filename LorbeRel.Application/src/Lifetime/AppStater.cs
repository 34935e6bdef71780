using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// Starts the app: modules' before-startup hooks, then the default startup flow (which opens the
/// shell's first screen), then the after-startup hooks.
/// </summary>
public class AppStater(
    StartupModuleNotifier moduleNotifier,
    IStartupViewProcessor startupViewProcessor,
    ILogger<AppStater> logger)
{
    public async Task Start()
    {
        logger.LogInformation("Starting the application");
        await moduleNotifier.OnBeforeStartup();
        await startupViewProcessor.Execute(StartupFlow.Default);
        await moduleNotifier.OnAfterStartup();
    }

    public Task Stop() => moduleNotifier.OnShutDown();
}
