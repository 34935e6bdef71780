/*
 * Hosts the update manager as an IApplication. The constructor configures logging, builds the
 * dependency container, and records the assembly name and version. It then resolves the crash
 * reporter, installer, registry and diagnostics services and builds a process cache before
 * creating the manager. Main starts the manager and blocks on a reset event until Terminate stops
 * the manager and sets that event. The update callbacks are empty, and no code in this class
 * raises its events.
 */
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Melranex.Common.Classes;
using Melranex.Common.Interfaces;
using Melranex.Common.Remoting;
using Flare.Net;
using Melranex.Logging;
using BrareVan.Liberation.OS.InstalledProducts;
using UpdaterWindowsService.Configuration;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Registry;
using UpdaterWindowsService.Managers;

namespace UpdaterWindowsService
{
    public class UpdateService : SingletonMarshalByRefObject, IApplication
    {
        /// <summary>
        /// Starts unsignaled. Main waits on it, and only Terminate sets it.
        /// </summary>
        private readonly ManualResetEvent _serviceResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Run assigns this before calling Main, so the running instance can be reached statically
        /// during the whole run.
        /// </summary>
        public static UpdateService CurrentInstance;

        private readonly IMelranexUpdateManager _melranexUpdateManager;
        private static readonly Melranex.Logging.Abstractions.ILog Logger = LogProvider.GetCurrentClassLogger();

        internal static int Run(string[] args)
        {
            UpdateService updateService = new UpdateService();
            CurrentInstance = updateService;
            return updateService.Main(args);
        }

        public UpdateService()
        {
            LogsConfigurator.ConfigureLogging();

            var serviceProvider = ServiceProviderBuilder.Build();

            var appName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            AppName = appName.Name;
            AppVersion = appName.Version;

            var crashReporter = serviceProvider.GetRequiredService<ICrashReporter>();
            var productInstaller = serviceProvider.GetRequiredService<IProductInstaller>();
            var registryManager = serviceProvider.GetRequiredService<IRegistryManager>();
            var diagnosticsState = serviceProvider.GetRequiredService<Diagnostics.IDiagnosticsState>();
            // The process cache is built from a fixed registry key and value name rather than
            // taken from the container.
            var processCache = ProcessCache.Build("SOFTWARE\\DraviRel\\InstalledProducts", "InstallPath");

            _melranexUpdateManager = new MelranexUpdateManager(crashReporter, productInstaller, processCache, registryManager, diagnosticsState);
        }

        public string AppName { get; }

        public Version AppVersion { get; }

        public event EventHandler<AppReadyEventArgs> AppReady;

        public event EventHandler<CheckForUpdatesEventArgs> CheckForUpdates;

        public event EventHandler RequestRestart;

        public int Main(string[] args)
        {
            Logger.Info("Service is running. Version: {AppVersion}", AppVersion);
            _melranexUpdateManager.Start();
            // Blocks the calling thread for the life of the service. Main returns 0 only after
            // Terminate.
            _serviceResetEvent.WaitOne();
            return 0;
        }

        public int Terminate()
        {
            Logger.Info("Service is stopped");
            // The manager is stopped before the event is set, so Main returns only after the timer
            // and IPC server are shut down.
            _melranexUpdateManager.Stop();
            _serviceResetEvent.Set();
            return 0;
        }

        public void UpdateFound(UpdateEventArgs updateEventArgs)
        {
        }

        public void UpdateDownloaded(UpdateEventArgs updateEventArgs)
        {
        }

        public void NoUpdatesFound()
        {
        }

        public void UpdateInstalled()
        {
        }

        public void UpdateRequiresReboot()
        {
        }

        public void UpdateRequiresAppShutdown(UpdateInfo e)
        {
        }

        public void UpdateCancelled()
        {
        }
    }
}
