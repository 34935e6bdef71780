using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Preloader.Interfaces;
using LorbeRel.Service.Trace;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service;

/// <summary>
/// The service start: configuration, logging, container, init steps, library preloading, settings
/// migration, startup steps, pipe host, then wait for the stop signal and run the shutdown steps.
/// Run as a console process, Ctrl+C (SIGINT) stops it as the service control manager would.
/// </summary>
internal static class Program
{
    private static readonly TimeSpan ShutdownTimeout = TimeSpan.FromSeconds(30);

    internal static async Task<int> Main(string[] args)
    {
        using var stop = new CancellationTokenSource();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stop.Cancel();
        };

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Construct);
        var configuration = ConfigurationManagerFactory.Create();
        var services = ServiceLoggingConfigurator.CreateConfiguration(isQa: false);

        ServiceTrace.Log.DIBuildStart();
        var container = ServiceContainerBuilder.Build(services, configuration);
        ServiceTrace.Log.DIBuildStop();
        var logger = container.Resolve<ILoggerFactory>().CreateLogger("LorbeRel.Service");

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Startup);
        ServiceTrace.Log.AfterInitStart();
        foreach (var step in container.Resolve<IEnumerable<IAfterInit>>())
            await step.OnAfterInit();
        ServiceTrace.Log.AfterInitStop();

        ServiceTrace.Log.PreloadLibrariesStart();
        container.Resolve<ILibraryPreloader>().PreloadLibraries([AppContext.BaseDirectory]);
        ServiceTrace.Log.PreloadLibrariesStop();

        ServiceTrace.Log.SettingsMigrateStart();
        container.Resolve<IMigrationsRunner>().RunMigrations();
        ServiceTrace.Log.SettingsMigrateStop();

        ServiceTrace.Log.BeforeStartupStart();
        foreach (var step in container.Resolve<IEnumerable<IBeforeStartup>>())
            await step.OnBeforeStartup();
        ServiceTrace.Log.BeforeStartupStop();

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStart);
        await container.Resolve<PipeHost>().Start(stop.Token);
        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStarted);

        ServiceTrace.Log.AfterStartupStart();
        foreach (var step in container.Resolve<IEnumerable<IAfterStartup>>())
            await step.OnAfterStartup();
        ServiceTrace.Log.AfterStartupStop();
        logger.LogInformation("LorbeRel service started");

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.WaitingForExitSignal);
        await Task.Delay(Timeout.Infinite, stop.Token).ContinueWith(_ => { });

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Stopping);
        logger.LogInformation("LorbeRel service stopping");
        ServiceTrace.Log.OnBeforeShutdownStart();
        using (var shutdownTimeout = new CancellationTokenSource(ShutdownTimeout))
            await container.Resolve<ServiceShutdownExecutor>().Execute(shutdownTimeout.Token);
        ServiceTrace.Log.OnBeforeShutdownStop();

        ServiceTrace.Log.ContainerDisposeStart();
        container.Dispose();
        ServiceTrace.Log.ContainerDisposeStop();
        return 0;
    }
}
