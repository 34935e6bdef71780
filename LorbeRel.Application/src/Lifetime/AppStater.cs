using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// Starts the app: the after-init hooks, modules' and services' before-startup hooks, then the default startup flow (which
/// opens the shell's first screen), then the after-startup hooks. Stops it: the services' before-shutdown
/// hooks, then the modules' shutdown hooks.
/// </summary>
public class AppStater(
    StartupModuleNotifier moduleNotifier,
    IEnumerable<IAfterInit> afterInit,
    IEnumerable<IBeforeStartup> beforeStartup,
    IEnumerable<IAfterStartup> afterStartup,
    IEnumerable<IBeforeShutdown> beforeShutdown,
    IStartupViewProcessor startupViewProcessor,
    ILogger<AppStater> logger)
{
    public async Task Start()
    {
        logger.LogInformation("Starting the application");
        await Task.WhenAll(afterInit.Select(step => step.OnAfterInit()));
        await moduleNotifier.OnBeforeStartup();
        await Task.WhenAll(beforeStartup.Select(step => step.OnBeforeStartup()));
        await startupViewProcessor.Execute(StartupFlow.Default);
        await moduleNotifier.OnAfterStartup();
        await Task.WhenAll(afterStartup.Select(step => step.OnAfterStartup()));
    }

    public async Task Stop()
    {
        await Task.WhenAll(beforeShutdown.Select(step => step.OnBeforeShutdown(CancellationToken.None))).ConfigureAwait(false);
        await moduleNotifier.OnShutDown();
    }
}
