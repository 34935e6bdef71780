/*
 * Builds the service's dependency container. Feature services are first added to a
 * Microsoft.Extensions.DependencyInjection collection. That collection is then copied into an
 * Autofac builder, and Autofac modules and direct registrations are layered on top. Everything
 * runs through the single Build method in a fixed order: collection extensions, Populate, a build
 * callback, modules, grouped singleton and transient registrations, platform-specific overrides,
 * and finally Build. The order matters because Autofac makes the last registration of a service
 * its default when one instance is resolved. Entries added later, such as the non-Windows
 * registrations, therefore replace earlier ones.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Network.RegistationToDi;
using BrareVan.Liberation.NDivert.Extensions.Autofac;
using BrareVan.Liberation.PacketDivert.Extensions.Autofac;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.Nat.Autofac;
using BrareVan.LorbeRel.Connection.TalbeZo.Configuration;
using BrareVan.LorbeRel.Connection.TimeToConnect;
using BrareVan.LorbeRel.Connection.TimeToConnect.Reporting;
using BrareVan.LorbeRel.Connection.Telio.Providers;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Configuration;
using BrareVan.LorbeRel.Connection;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Processes.RegisterIoc;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using BrareVan.LorbeRel.Infrastructure;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Common.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;
using BrareVan.LorbeRel.LegacyConnection.Common;
using BrareVan.LorbeRel.LegacyConnection.Configuration;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.FendaTo.Configuration;
using BrareVan.LorbeRel.FendaTo.Extensions;
using BrareVan.LorbeRel.Meshnet.Service.Extensions;
using BrareVan.LorbeRel.Network.Configuration;
using BrareVan.LorbeRel.NetworkConfiguration;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Core;
using BrareVan.LorbeRel.Security.Connection.Vpn;
using BrareVan.LorbeRel.Security.UserData.DataConsent;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.WebSockets.Modules;
using BrareVan.LorbeRel.Audit;
using BrareVan.LorbeRel.WinTun.Common;
using BrareVan.LorbeRel.WinTun;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core;
using LorbeRel.Infrastructure.Connectivity;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;
using LorbeRel.Infrastructure.DeviceKeys;
using LorbeRel.Infrastructure.DomainBlock;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.EncryptedDns;
using LorbeRel.Infrastructure.EventSourcing.Validation;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Infrastructure.Processes;
using LorbeRel.Infrastructure.Shell;
using LorbeRel.Infrastructure.WindowsRegistry;
using LorbeRel.Infrastructure.Windows.Processes;
using LorbeRel.Infrastructure.Windows.Restart.System;
using LorbeRel.Infrastructure.Win32Service;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Application.Modules;
using LorbeRel.Service.Settings.Extensions;
using LorbeRel.Service.Actions;
using LorbeRel.Service.Authorization;
using LorbeRel.Service.DnsLeakProtection;
using LorbeRel.Service.Events;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.Lifetime;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Location;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.Preloader.Interfaces;
using LorbeRel.Service.Preloader;
using LorbeRel.Service.Route.RouteConfiguration;
using LorbeRel.Service.Route;
using LorbeRel.Service.RestartOnDemand;
using LorbeRel.Service.SelfHealing;
using LorbeRel.Service.Session;
using LorbeRel.Service.Settings;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Session;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Security;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Service.TcpConnectionsKiller;
using LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;
using LorbeRel.Service.TPLiteDnsRequestTracer;
using LorbeRel.Service.VpnAdapterRebind;
using LorbeRel.Service.WebSocket;
using LorbeRel.Service.Whitelist;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.Instrumentation;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Startup;
using Restarter.Client;
using System;
using BrareVan.LorbeRel.Connection.Telio;
using IEventStore = LorbeRel.Core.Interfaces.Messaging.IEventStore;

namespace LorbeRel.Service.Configuration;

/// <summary>
/// Holds no state of its own. Each call to Build starts from a fresh ContainerBuilder and returns a
/// new container, and the private helpers only add registrations to the builder passed in.
/// </summary>
internal static class ServiceContainerBuilder
{
    /// <summary>
    /// Takes a collection that the caller may already have filled and adds to it. Only services
    /// added to serviceCollection before the Populate call below reach the container. Anything the
    /// caller adds to the collection after Build returns is not seen.
    /// </summary>
    public static MelranexContainer Build(IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        // Both the collection-based registrations and the Autofac-specific ones end up in this
        // single builder, so they share one resolution scope and one set of defaults.
        var builder = new ContainerBuilder();

        // Each extension returns the same collection, which lets the calls chain. Several of them
        // receive the configuration manager so they can bind their options from it.
        serviceCollection
            .AddEventBus(b =>
            {
                // Declares the event bus queue named Main. The second argument is passed through
                // exactly as the bus extension expects it.
                b.AddDefaultQueue("Main", 16);
            })
            .AddVpnConnectivity(configuration)
            .AddNetworkConfigurationServices(configuration)
            .ConfigureSettings(configuration)
            .AddHttpProcessor(config =>
            {
                // These two strings set header values on outgoing requests made through the HTTP
                // processor. The first goes into a custom agent header and the second into the
                // user agent.
                config.Header.MelranexAgentAppName = "LorbeRel Service";
                config.Header.UserAgentAppName = "MelranexService";
            }, dnsConfig =>
            {
                // A DNS lookup made for the HTTP processor gives up after 10 seconds rather than
                // waiting on the resolver's own default.
                dnsConfig.Timeout = TimeSpan.FromSeconds(10);
            })
            .AddFendaTo(configuration);

        // Periodic task state is kept under the machine-wide ProgramData folder, for example
        // C:\ProgramData\LorbeRel. That folder is shared by all users, which suits a service
        // running outside any user session.
        serviceCollection.AddPeriodicTasks(ApplicationPaths.ProgramData);

        // The state registry is added before PID state monitoring, in the same chain, so both sit
        // in the collection before it is copied.
        serviceCollection
            .AddStateRegistry()
            .AddPidStateMonitoring();

        serviceCollection
            .AddVpnStateHeartbeat();

        serviceCollection
            .AddTimeToConnectReporting();

        serviceCollection
            .AddTimeToConnectAggregation();

        serviceCollection
            .AddTalbeZoModule();

        // The generic argument picks which key pair generator the device keys feature uses.
        // Swapping it changes how device keys are produced for every consumer.
        serviceCollection.AddDeviceKeys<TelioDeviceKeyPairGenerator>();
        serviceCollection.AddCertificates();
        serviceCollection.AddEncryptedDns();
        serviceCollection.AddWfpFiltering();
        serviceCollection.AddMeshnetService();

        // Copies every registration currently in serviceCollection into the Autofac builder. Calls
        // on serviceCollection after this line would have no effect on the container.
        builder.Populate(serviceCollection);
        // A build callback runs once the container has been built, at which point every
        // registration, including those from modules added below, can be resolved.
        builder.RegisterBuildCallback(scope =>
        {
            // Resolves the container as an IServiceProvider so that this collection-style
            // activation extension can pull its dependencies from the finished container.
            scope.Resolve<IServiceProvider>().ActivateTimeToConnectAggregation();
        });

        // Modules are registered after Populate. If a module registers a service that the
        // collection also registered, the module's registration becomes the default.
        RegisterModules(builder);

        // An open generic registration. Resolving IEventHandler<T> for any T yields
        // ServiceToAppNotificationHandler<T>. For example, IEventHandler<SomeEvent> produces
        // ServiceToAppNotificationHandler<SomeEvent>, alongside any other handlers registered for
        // that event when all of them are resolved.
        builder
            .RegisterGeneric(typeof(ServiceToAppNotificationHandler<>))
            .As(typeof(IEventHandler<>));

        // The crash reporter is built by a factory so it can take the constant API key and a
        // logger resolved from the context. Its cache provider is created inline, so it is a
        // separate object from the singleton registered for ISandboxAssembliesCacheProvider.
        builder.Singletons()
            .Add<SandboxAssembliesCacheProvider, ISandboxAssembliesCacheProvider>()
            .AddContext<IBareBugsnagReporter>(
                c => new BareBugsnagReporter(ConstResources.CrashReportingApiKey,
                                             new SandboxAssembliesCacheProvider(),
                                             c.Resolve<ILogger<BareBugsnagReporter>>()))
            .Add<DirectoryPathProvider, IDirectoryPathProvider>()
            .Add<ServiceRestartOnDemand, IServiceRestartOnDemand>()
            .Add<ProcessTerminator, IProcessTerminator>()
            .Add<WhitelistedAppsProvider, IWhitelistedAppsProvider>();
        // Transient registrations give each consumer its own instance. This applies to the
        // installers and the Cache, which are listed here rather than under Singletons.
        builder.Transients()
            .Add<WebSocketServerStarter>(null, true)
            .Add<TelioDllInstaller, ITelioDllInstaller>(null, true)
            .Add<WinTunDllInstaller, IDllInstaller>(null, true)
            .Add<TelioTunnelDllInstaller, ITunnelDllInstaller>()
            .Add<Cache>();
        // From here on, singletons mostly map one implementation to one interface. Three kinds of
        // entries carry extra flags: the types passed makeEagerInitialized, such as EventsManager
        // and WinServiceSession; the one passed isManuallyInitialized; and those given the
        // positional null, true arguments. Each flag is interpreted by the registration extension.
        builder.Singletons()
            .Add<SequentialTaskFactory>(null, true)
            .Add<TunnelDllManager, ITunnelDllManager>(null, true)
            .Add<SessionManager, ISessionManager>()
            .Add<ActionsManager>()
            .Add<EventsManager>(makeEagerInitialized: true)
            .Add<WinServiceSession>(makeEagerInitialized: true)
            .Add<TcpConnectionKiller, ITcpConnectionKiller>()
            .Add<ProcessInformationService, IProcessInformationService>()
            .Add<TcpConnectionKillerFacade, ITcpConnectionKillerFacade>()
            .Add<TcpConnectionKillerFacadeManager, ITcpConnectionKillerFacadeManager>()
            .Add<WindowsRegistryManager, IRegistryManager>()
            .Add<OsInfoRetriever, IOsInfoRetriever>()
            .Add<DriverLookup, IDriverLookup>()
            .Add<WindowsRegistryFacade, IRegistryFacade>()
            .Add<WindowsUserRepository, IWindowsUserRepository>()
            .Add<ServiceEnvironmentFacade, IEnvironmentFacade>()
            .Add<NetworkInterfaceRepository, BrareVan.Liberation.OS.Devices.Interfaces.INetworkInterfaceRepository>()
            .Add<NetworkInterfaceProvider, BrareVan.Liberation.OS.Devices.Interfaces.INetworkInterfaceProvider>()
            .Add<MainAdapterInformationProvider, BrareVan.Liberation.OS.Devices.Interfaces.IMainAdapterInformationProvider>()
            .Add<IpHlpApiPInvokeFacade, IIpHlpApiPInvokeFacade>()
            .Add<BrareVan.Liberation.OS.Devices.VpnAdapterInformationProvider>(isManuallyInitialized: true);

        // These registrations sit between the singleton groups. Their position only matters if
        // another registration later claims the same interfaces.
        RegisterHttpProcessor(builder);
        // This group contains IServiceInstaller and INetworkInterfaces. The non-Windows block
        // below registers both again, and that later registration wins.
        builder.Singletons()
            .Add<FileDownloader>(null, true)
            .Add<PowerBroadcastEventSubscriber, IPowerBroadcastEventSubscriber>()
            .Add<SystemEventBus, ISystemEventBus>()
            .Add<BrareVan.Liberation.Network.NetworkInterfaces, BrareVan.Liberation.Network.INetworkInterfaces>()
            .Add<SystemRestartService>()
            .Add<RestarterClient, IServiceRestarter>()
            .Add<BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction.LorbeRelDirectoryDetector, BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction.ILorbeRelDirectoryDetector>()
            .Add<ServiceInstallerWrapper, IServiceInstaller>()
            .Add<Win32ServiceInformationProvider, LorbeRel.Core.Interfaces.Resiliency.IServiceInformationProvider>()
            .Add<MainNetworkAdapterInformationRepository, IMainNetworkAdapterInformationRepository>()
            .Add<FileIO, IFileIO>()
            .Add<FileVersionParser, IFileVersionParser>()
            .Add<ProcessLauncher, IProcessLauncher>()
            .Add<MelranexProcessLauncher, IMelranexProcessLauncher>()
            .Add<EventStore, IEventStore>()
            .Add<EventSerializer, IEventSerializer>()
            .Add<EventValidator, IEventValidator>()
            .Add<MessageCenter, IMessageCenter>()
            .Add<EventSessionIdProvider, IEventSessionIdProvider>()
            .Add<MessagingBus, IMessagingBus>()
            .Add<BlockedDomainRemoteProvider, IBlockedDomainProvider>(null, true)
            .Add<BrareVan.Liberation.OS.Hardware.MemoryInfoRetriever, BrareVan.Liberation.OS.Hardware.IMemoryInfoRetriever>()
            .Add<BrareVan.Liberation.OS.Hardware.SystemPowerStatusProvider, BrareVan.Liberation.OS.Hardware.ISystemPowerStatusProvider>()
            .Add<LibraryPreloader, ILibraryPreloader>(null, true)
            .Add<ApiExternalIpProvider, IIpProvider>()
            .Add<UserLocationInfoProvider>(null, true, makeEagerInitialized: true)
            .Add<WindowsRouteManager, IWindowsRouteManager>(null, true)
            .Add<RouteConfigurationCheckHandler>(null, true)
            .Add<BrareVan.Liberation.CredentialManager.Credential.CredentialManager, BrareVan.Liberation.CredentialManager.Credential.ICredentialManager>()
            .Add<WcmTokenStorage, IWcmTokenStorage>(null, true, makeEagerInitialized: true)
            .Add<BrareVan.Liberation.OS.TaskScheduler.AppStartupScheduler, BrareVan.Liberation.OS.TaskScheduler.IAppStartupScheduler>()
            .Add<RouteConfigurationChecker>(null, true)
            .Add<RouteConfigurationLogBuilder>(null, true)
            .Add<RouteConfigurationAnalyticsBuilder>(null, true)
            .Add<DefaultRouteChecker>(null, true)
            .Add<RouteConfigurationListener>(null, true)
            .Add<RouteConfigurationSelfHealer>(null, true)
            .Add<NetworkInterfaceUtils>(null, true)
            .Add<SafeRouteManager>(null, true)
            .Add<BrareVan.Liberation.Network.NetworkFlush, BrareVan.Liberation.Network.INetworkFlush>()
            .Add<NetworkFlushAndResetService>(makeEagerInitialized: true);
        // Off Windows there is no service control manager; the stand-in keeps the service table.
        if (!OperatingSystem.IsWindows())
        {
            // Registered after ServiceInstallerWrapper, so on non-Windows hosts resolving
            // IServiceInstaller returns LocalServiceInstaller. ServiceInstallerWrapper stays
            // registered but is no longer the default.
            builder.RegisterType<global::ServiceInstaller.StandIn.LocalServiceInstaller>().As<IServiceInstaller>().SingleInstance();
            // Likewise replaces NetworkInterfaces as the default INetworkInterfaces on non-Windows
            // hosts, as a single shared instance.
            builder.RegisterType<BrareVan.Liberation.Network.StandInNetworkInterfaces>().As<BrareVan.Liberation.Network.INetworkInterfaces>().SingleInstance();
        }
        // Groups leak guarding, kill switch, split tunnelling, DNS leak protection and the
        // statistics storage services as singletons. Each of these is then shared by every service
        // that depends on it.
        builder.Singletons()
            .Add<LeakGuard, ILeakGuard>(null, true)
            .Add<MeshnetLeakGuardService, IMeshnetLeakGuardService>(null, true)
            .Add<KillSwitchConnectionMonitor>(null, true)
            .Add<VpnConnectionTypeStateNotifier>(null, true)
            .Add<InternetKillSwitchManager, IInternetKillSwitchManager>()
            .Add<DriverBasedKillSwitchManager, IDriverBasedKillSwitchManager>()
            .Add<PersistentKillSwitchManager, IPersistentKillSwitchManager>()
            .Add<Ipv6LeakBlocker>(null, true)
            .Add<LocalNetworkBlocker, ILocalNetworkBlocker>()
            .Add<VpnAdapterRebindManager>(null, true)
            .Add<SplitTunnelingService>(null, true)
            .Add<SplitTunnelingServiceManager, ISplitTunnelingServiceManager>()
            .Add<SplitTunnelingSettingsProvider, ISplitTunnelingSettingsProvider>()
            .Add<DnsLeakProtectionManager>(null, true)
            .Add<BlockedDnsRequestTraceListener>(null, true, makeEagerInitialized: true)
            .Add<BlockedDomainProcessor>(null, true)
            .Add<TpLiteStatisticsStorageService>(null, true, makeEagerInitialized: true)
            .Add<TpLiteStatisticsSqliteConnectionFactory>(null, true)
            .Add<TpLiteStatisticsRepository>(null, true);
        // Both the custom date time abstraction and the framework TimeProvider are available.
        // TimeProvider.System is registered as an existing instance, so every consumer receives
        // that same object.
        builder.Singletons()
            .Add<RealDateTimeProvider, IDateTimeProvider>()
            .AddInstance(TimeProvider.System);
        // The NDivert and PacketDivert extensions add their registrations straight to the Autofac
        // builder, after all the groups above.
        builder.AddNDivert();
        builder.AddPacketDivert();
        // Registered as itself with Autofac's default lifetime, so each resolution creates a new
        // ServiceShutdownExecutor.
        builder.RegisterType<ServiceShutdownExecutor>();

        // Building runs module loading and the build callback above. A ContainerBuilder can only
        // be built once, so Build must be called again with new arguments to get a second
        // container.
        MelranexContainer container = new(builder.Build());

        return container;
    }

    /// <summary>
    /// Registers three VPN connection types without naming a service for each. Each can be resolved
    /// through every interface it implements.
    /// </summary>
    private static void RegisterHttpProcessor(ContainerBuilder builder)
    {
        // AsImplementedInterfaces does not expose the concrete type, so asking the container for
        // VpnConnectionState directly fails. SingleInstance means every interface of the type
        // resolves to the same object.
        builder.RegisterType<VpnConnectionState>()
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<VpnConnectionChangingPreCheck>()
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<VpnConnectionChangingPostCheck>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Adds the Autofac modules in a fixed sequence. When two modules register the same service,
    /// the one listed later provides the default instance.
    /// </summary>
    private static void RegisterModules(ContainerBuilder builder)
    {
        // Every RegisterModule call returns the builder, which lets the list chain. Each module's
        // registrations are applied when the container is built.
        builder.RegisterModule<PipeServerModule>()
            .RegisterModule<ServiceFeatureConfigModule>()
            .RegisterModule<LiberationConfigModule>()
            .RegisterModule<UpdaterModule>()
            .RegisterModule<CrashReportingModule>()
            .RegisterModule<SettingsModule>()
            .RegisterModule<OpenVpnConfigModule>()
            .RegisterModule<FendaToModule>()
            .RegisterModule<StartupModule>()
            .RegisterModule<WebSocketModule>()
            .RegisterModule<AuditModule>()
            .RegisterModule<NatModule>()
            .RegisterModule<ConnectionModule>()
            .RegisterModule<CalroRioModule>()
            .RegisterModule<DataConsentModule>()
            .RegisterModule<NetworkServiceModule>();
    }

    private static bool IsQaBuild()
    {
        return false;
    }
}
