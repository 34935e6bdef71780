using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Linq;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.Startup.Ordering;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Server;
using ThreatProtection.Contracts;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Preloader.Interfaces;
using LorbeRel.Service.Trace;
using Microsoft.Extensions.DependencyInjection;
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

        var container = await Start(stop.Token);

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.WaitingForExitSignal);
        await Task.Delay(Timeout.Infinite, stop.Token).ContinueWith(_ => { });

        await Shutdown(container);
        return 0;
    }

    /// <summary>
    /// The service's container, as the program composes it: configuration, logging, the pipes of
    /// the Windows service, then every registration of the service.
    /// </summary>
    internal static MelranexContainer Compose()
    {
        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Construct);
        var configuration = ConfigurationManagerFactory.Create();
        var services = ServiceLoggingConfigurator.CreateConfiguration(isQa: false);
        // Run as a console process, the log goes to the console too.
        services.AddLogging(builder => builder.AddSimpleConsole(o => o.SingleLine = true));
        services.AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings
            {
                ServerNamePublic = new PipePublicName(PipeServerNames.WindowsServiceServerBaseName),
                // Pipe ACLs are Windows-only; elsewhere the pipe is a plain socket.
                AllowedReadWrite = OperatingSystem.IsWindows() ? [
                    new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                    new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null)
                ] : []
            },
            new PipeClientSettings
            {
                PipeNamesObserved =
                [
                    new PipePublicName(PipeServerNames.ThreatProtectionServiceServerBaseName),
                    new PipePublicName(PipeServerNames.BridaLiaServerBaseName)
                ]
            });

        ServiceTrace.Log.DIBuildStart();
        var container = ServiceContainerBuilder.Build(services, configuration);
        ServiceTrace.Log.DIBuildStop();
        return container;
    }

    /// <summary>
    /// Composes the service and runs its start steps up to serving its pipes.
    /// </summary>
    internal static async Task<MelranexContainer> Start(CancellationToken stop)
    {
        var container = Compose();
        var logger = container.Resolve<ILoggerFactory>().CreateLogger("LorbeRel.Service");
        // The in-process event bus runs the service's event handlers until the container is disposed.
        container.Resolve<IEventBusInitializer>().Start(CancellationToken.None);

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Startup);
        ServiceTrace.Log.AfterInitStart();
        await RunSteps<IAfterInit>(container, logger, step => step.OnAfterInit());
        ServiceTrace.Log.AfterInitStop();

        ServiceTrace.Log.PreloadLibrariesStart();
        logger.LogInformation("Step: preload libraries");
        container.Resolve<ILibraryPreloader>().PreloadLibraries([AppContext.BaseDirectory]);
        ServiceTrace.Log.PreloadLibrariesStop();

        ServiceTrace.Log.SettingsMigrateStart();
        logger.LogInformation("Step: settings migration");
        container.Resolve<IMigrationsRunner>().RunMigrations();
        ServiceTrace.Log.SettingsMigrateStop();

        ServiceTrace.Log.BeforeStartupStart();
        await RunSteps<IBeforeStartup>(container, logger, step => step.OnBeforeStartup());
        ServiceTrace.Log.BeforeStartupStop();

        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStart);
        logger.LogInformation("Step: pipe host");
        await container.Resolve<PipeHost>().Start(stop);
        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStarted);

        ServiceTrace.Log.AfterStartupStart();
        await RunSteps<IAfterStartup>(container, logger, step => step.OnAfterStartup());
        ServiceTrace.Log.AfterStartupStop();
        logger.LogInformation("LorbeRel service started");
        return container;
    }

    /// <summary>
    /// Runs the steps in their weight order (IOrderedStep); a failing step is logged and the start
    /// goes on with the next, as the shutdown executor does.
    /// </summary>
    private static async Task RunSteps<T>(MelranexContainer container, ILogger logger, Func<T, Task> run) where T : class
    {
        var plan = WeightBasedStepExecutionPlanner.Instance.CreatePlan(container.Resolve<IEnumerable<T>>());
        foreach (var step in plan.SequentialSteps.Concat(plan.ConcurrentSteps))
        {
            logger.LogInformation("Step {StepType} {Step}", typeof(T).Name, step.GetType().Name);
            try
            {
                await run(step);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Step {Step} failed", step.GetType().Name);
            }
        }
    }

    /// <summary>
    /// The shutdown steps (IBeforeShutdown, within the timeout), then the container's disposal.
    /// </summary>
    internal static async Task Shutdown(MelranexContainer container)
    {
        ServiceTrace.Log.ExecuteStep(ServiceExecuteStep.Stopping);
        container.Resolve<ILoggerFactory>().CreateLogger("LorbeRel.Service").LogInformation("LorbeRel service stopping");
        ServiceTrace.Log.OnBeforeShutdownStart();
        using (var shutdownTimeout = new CancellationTokenSource(ShutdownTimeout))
            await container.Resolve<ServiceShutdownExecutor>().Execute(shutdownTimeout.Token);
        ServiceTrace.Log.OnBeforeShutdownStop();

        ServiceTrace.Log.ContainerDisposeStart();
        container.Dispose();
        ServiceTrace.Log.ContainerDisposeStop();
    }
}
