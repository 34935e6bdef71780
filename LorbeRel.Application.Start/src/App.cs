using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using LorbeRel.Application.Lifetime;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Application.Start;

/// <summary>
/// The desktop app: composes the container, starts the event bus and runs the startup flow, whose
/// first navigation opens the shell window. Closing the window hides it to the tray; the app ends
/// on an explicit shutdown (tray "Exit" or an update).
/// </summary>
public sealed class App : System.Windows.Application
{
    private IContainer? _container;
    private readonly CancellationTokenSource _stopping = new();

    [STAThread]
    public static void Main(string[] args)
    {
        var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
        app.Startup += async (_, _) => await app.Start();
        app.Exit += (_, _) => app.Stop();
        app.Run();
    }

    private async System.Threading.Tasks.Task Start()
    {
        var configuration = new ConfigurationManager();
        configuration.SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json", optional: false);

        var uiContext = SynchronizationContext.Current;
        _container = AppComposition.Build(configuration, () => uiContext);
        var logger = _container.Resolve<ILogger<App>>();
        DispatcherUnhandledException += (_, e) => logger.LogError(e.Exception, "Unhandled UI exception");

        _container.Resolve<IEventBusInitializer>().Start(_stopping.Token);
        await _container.Resolve<PipeHost>().Start(_stopping.Token);
        var starting = _container.Resolve<AppStater>().Start();
        // The start's arguments (Main's args, as the accessor reads them) go to the features that act
        // on them while the startup flow runs: a deep link waits for the shell, the login step for it.
        var arguments = _container.Resolve<IStartupArgumentsAccessor>();
        foreach (var handler in _container.Resolve<IEnumerable<IOnInvokeWithArgs>>())
        {
            await handler.OnInvoke(arguments);
        }

        await starting;
    }

    private void Stop()
    {
        if (_container is null)
        {
            return;
        }

        _container.Resolve<AppStater>().Stop().GetAwaiter().GetResult();
        _stopping.Cancel();
        _container.Dispose();
    }
}
