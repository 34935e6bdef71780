/*
 * Builds the service's Autofac container from a Microsoft service collection. Periodic task
 * support is added to the collection first, the collection is copied into the builder, and then
 * each component is registered with its lifetime. Most components are singletons; some use
 * per-dependency or Autofac's default of a new instance per resolve. MediatR gets handlers through
 * a ServiceFactory delegate that resolves from the container. For file protection and
 * vulnerability detection, both implementations are registered and a factory picks one on first
 * resolve from the feature configuration.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.AlriTra;
using BrareVan.FendaTo.AlriTra.Interfaces;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.Utils.Drivers;
using ThreatProtection.Wrapper.FileMonitor;
using ThreatProtection.Wrapper.FileScanner;
using ThreatProtection.Wrapper.VulnerabilityDetection;
using ThreatProtection.Wrapper.WebMonitor;
using ThreatProtection.Wrapper.WebMonitor.Abstract;
using ThreatProtectionService.Api;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Helpers;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Analytics;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Interfaces.VulnerabilityDetection;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Domain.Handlers;
using ThreatProtectionService.Domain.Interfaces;
using ThreatProtectionService.Domain.Services;
using ThreatProtectionService.Domain.Services.FileProtection;
using ThreatProtectionService.Domain.Services.VulnerabilityDetection;
using ThreatProtectionService.Domain.Services.WebProtection;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.Infrastructure.CrashReporting;
using ThreatProtectionService.Infrastructure.DriverManagement;
using ThreatProtectionService.Infrastructure.Decorators;
using ThreatProtectionService.Infrastructure.FileActivity;
using ThreatProtectionService.Infrastructure.FileMonitor;
using ThreatProtectionService.Infrastructure.FileScanner;
using ThreatProtectionService.Infrastructure.Files;
using ThreatProtectionService.Infrastructure.Firefox;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces.Files;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using ThreatProtectionService.Infrastructure.Pipes;
using ThreatProtectionService.Infrastructure.Token;
using ThreatProtectionService.Infrastructure.VulnerabilityDetection;
using ThreatProtectionService.Infrastructure.WebMonitoring;
using ThreatProtectionService.Infrastructure.Windows;
using ThreatProtectionService.PrineVan;
using ThreatProtectionService.PrineVan.FileProtection;
using ThreatProtectionService.PrineVan.SystemProtection;
using Module = Autofac.Module;

namespace ThreatProtectionService.Configuration;

/// <summary>
/// Stateless holder for the composition root; nothing is cached between calls, so each
/// BuildContainer call yields an independent container with its own singletons.
/// </summary>
internal static class ContainerProvider
{
    /// <summary>
    /// Mutates the caller's collection before copying it. Registrations made on the builder after
    /// Populate take precedence over same-service registrations from the collection, because
    /// Autofac's default is that the last registration wins.
    /// </summary>
    public static IContainer BuildContainer(IServiceCollection serviceCollection)
    {
        // Periodic task state is kept under the machine-wide ProgramData folder, for example
        // C:\ProgramData\LorbeRel, which is shared by all users.
        var localStatePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");

        // Must run before Populate: anything added to the collection after the copy below is never
        // seen by the container.
        serviceCollection.AddPeriodicTasks(localStatePath);
        var builder = new ContainerBuilder();
        builder.Populate(serviceCollection);

        builder.RegisterType<BugsnagCrashReporting>()
            .As<IBugsnagCrashReporting>()
            .SingleInstance();

        // One mediator per lifetime scope, so a mediator resolved in a child scope dispatches
        // through that scope's ServiceFactory.
        builder.RegisterType<Mediator>()
            .As<IMediator>()
            .InstancePerLifetimeScope();
        // No lifetime is given, so a new delegate is built per resolve, bound to the context that
        // resolved it.
        builder.Register<ServiceFactory>(context =>
        {
            // The context passed to the registration lambda is only valid during this callback.
            // The resolved IComponentContext is what the returned delegate captures, so it stays
            // usable when MediatR calls it later.
            var c = context.Resolve<IComponentContext>();
            return t => c.Resolve(t);
        });

        // Per dependency, so every resolve, including each MediatR dispatch through the factory,
        // gets a fresh handler with fresh dependencies.
        builder.RegisterType<FileScanCommandHandler>()
            .AsImplementedInterfaces()
            .InstancePerDependency();

        // AutoActivate with SingleInstance creates the one instance during Build, so its
        // constructor runs even if nothing ever requests it. The same holds for the other
        // auto-activated registrations below.
        builder.RegisterType<PostFileDetectionCommandHandler>()
            .AsImplementedInterfaces()
            .AutoActivate()
            .SingleInstance();

        builder.RegisterType<FileExistsChecker>()
            .AsImplementedInterfaces()
            .InstancePerDependency();
        builder.RegisterType<DateTimeCheckHelper>()
            .AsImplementedInterfaces()
            .InstancePerDependency();

        builder.RegisterType<SetTokenHandler>()
            .AsImplementedInterfaces()
            .AutoActivate()
            .SingleInstance();

        builder.RegisterType<Bastet>()
            .As<IFileScannerLibrary>()
            .SingleInstance();

        // With no lifetime call, Autofac's default applies and each resolve creates a new client.
        // The same holds for the other registrations below that have no lifetime.
        builder.RegisterType<MShieldClient>()
            .As<IMShieldClient>();

        builder.RegisterType<LibmanglerLogger>()
            .As<ILibmanglerLogger>()
            .SingleInstance();

        builder.RegisterType<Libmangler>()
            .As<ILibmangler>()
            .SingleInstance();

        builder.RegisterType<Sentinel>()
            .As<ISentinel>()
            .SingleInstance();

        builder.RegisterType<WinServiceInteractor>()
            .As<IWinServiceInteractor>();

        builder.RegisterType<WinProcessWrapper>()
            .As<IProcess>()
            .SingleInstance();

        builder.RegisterType<FirefoxPoliciesSettings>()
            .As<IFirefoxPoliciesSettings>()
            .SingleInstance();

        builder.RegisterType<FileScannerProvider>()
            .As<IFileScannerProvider>()
            .SingleInstance();

        builder.RegisterType<FileMonitoringAdapter>()
            .As<IFileMonitoringAdapter>()
            .SingleInstance();

        // AsSelf lets the factory below resolve this singleton by its concrete type. Code asking
        // for the concrete type or one of its other interfaces therefore shares the instance the
        // factory may return.
        builder.RegisterType<FileProtectionStandalone>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<FileProtectionPrineVan>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        // The ternary is typed by the cast, so this registers a singleton IFileProtection.
        // Registered after the two types above, it is the default for IFileProtection. The choice
        // is made once, on first resolve: with PrineVanFileProtectionEnabled true it returns the
        // FileProtectionPrineVan singleton; with false or a load failure it returns the standalone
        // one. The unchosen type is not built by this factory.
        builder.Register(ctx => UsePrineVan(ctx)
            ? ctx.Resolve<FileProtectionPrineVan>()
            : (IFileProtection)ctx.Resolve<FileProtectionStandalone>()).SingleInstance();

        builder.RegisterType<VulnerabilityDetectionStandalone>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<VulnerabilityDetectionPrineVan>()
            .AsImplementedInterfaces()
            .AsSelf()
            .SingleInstance();

        // Same selection as for file protection, made independently. UsePrineVan runs again here,
        // so both choices read the same PrineVanFileProtectionEnabled flag.
        builder.Register(ctx => UsePrineVan(ctx)
            ? ctx.Resolve<VulnerabilityDetectionPrineVan>()
            : (IVulnerabilityDetection)ctx.Resolve<VulnerabilityDetectionStandalone>()).SingleInstance();

        builder.RegisterType<SupportedExtensionsHelper>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<ScanResultInterpreter>()
            .As<IScanResultInterpreter>();

        builder.RegisterType<CrashReporting>()
            .As<ICrashReporting>()
            .SingleInstance();

        // Registered only as its own type and auto-activated, so one instance exists from Build
        // onward. Because no lifetime is set, an explicit resolve of this type would create
        // another instance.
        builder.RegisterType<ThreatProtectionServiceLogGetter>()
            .AutoActivate();

        builder.RegisterType<FileScanningAdapter>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<WebProtection>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<HourlyStatsAggregator>()
            .As<IHourlyStatsAggregator>()
            .SingleInstance();

        builder.RegisterType<WebProtectionAdapter>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<VulnerabilityDetectionAdapter>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<FeaturesControl>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<PrineVanManager>()
            .AsImplementedInterfaces()
            .As<IPrineVanManager>()
            .SingleInstance();

        builder.RegisterType<FileProtectionFeature>()
            .As<IFileProtectionFeature>()
            .SingleInstance();

        builder.RegisterType<SystemProtectionFeature>()
            .As<ISystemProtectionFeature>()
            .SingleInstance();

        builder.RegisterType<FileProtectionCallbackHandler>()
            .As<IFileProtectionCallbackHandler>()
            .SingleInstance();

        builder.RegisterType<FilesBeingProcessedRepository>()
            .As<IFilesBeingProcessedRepository>()
            .SingleInstance();

        builder.RegisterType<FilesInScanRepository>()
            .As<IFilesInScanRepository>()
            .SingleInstance();

        // Registered only as its concrete type, so it must be resolved as Service and not through
        // an interface.
        builder.RegisterType<Service>()
            .SingleInstance();

        builder.RegisterType<FileRequiresScanValidator>()
            .As<IFileRequiresScanValidator>();

        builder.RegisterType<FileActivityRepository>()
            .As<IFileActivityRepository>()
            .SingleInstance();

        builder.RegisterType<ThreatTypeConverter>()
            .As<IThreatTypeConverter>();

        builder.RegisterType<CurrentProcessDiagnosticsRetriever>()
            .As<ICurrentProcessDiagnosticsRetriever>();

        // The named parameter feeds the constructor argument called developerEvents. The
        // MooseConfig is created once, when BuildContainer runs. Each logger registration here and
        // below gets its own separate MooseConfig object, not a shared one.
        builder.RegisterType<ProcessDiagnosticsLogger>()
            .As<IProcessDiagnosticsLogger>()
            .WithParameter("developerEvents", new MooseConfig())
            .SingleInstance();

        builder.RegisterType<VulnerabilityDetectionDeveloperEventsLogger>()
            .As<IVulnerabilityDetectionDeveloperEventsLogger>()
            .WithParameter("developerEvents", new MooseConfig())
            .SingleInstance();

        builder.RegisterType<FileProtectionDeveloperEventsLogger>()
            .As<IFileProtectionDeveloperEventsLogger>()
            .WithParameter("developerEvents", new MooseConfig())
            .SingleInstance();

        builder.RegisterType<HealthStatisticsProvider>()
            .As<IHealthStatisticsProvider>()
            .SingleInstance();

        builder.RegisterType<DebuggerInit>()
            .As<IDebuggerInit>()
            .SingleInstance();
        builder.RegisterType<FileIO>()
            .As<IFileIO>()
            .SingleInstance();

        builder.RegisterType<LibmanglerDbCompatibilityChecker>()
            .As<ILibmanglerDbCompatibilityChecker>()
            .SingleInstance();

        // Decorators wrap in registration order. Resolving IFileActivityRepository yields
        // AnalyticsEventsSender wrapping FileActivityRepositoryEventSender, which wraps the
        // FileActivityRepository singleton. Calls therefore enter the analytics sender first.
        // Swapping these two lines swaps the nesting.
        builder.RegisterDecorator<FileActivityRepositoryEventSender, IFileActivityRepository>();
        builder.RegisterDecorator<AnalyticsEventsSender, IFileActivityRepository>();

        builder.RegisterType<AnalyticsSettings>()
            .As<IAnalyticsSettings>()
            .SingleInstance();

        builder.RegisterType<TokenClient>()
            .As<ITokenClient>()
            .SingleInstance();

        builder.RegisterType<TokenService>()
            .As<ITokenService>()
            .SingleInstance();

        builder.RegisterType<BrareVan.Liberation.CredentialManager.Credential.CredentialManager>()
            .As<BrareVan.Liberation.CredentialManager.Credential.ICredentialManager>()
            .SingleInstance();

        builder.RegisterType<CredentialManagerWrapper>()
            .As<ICredentialManagerWrapper>()
            .SingleInstance();

        builder.RegisterType<PerformanceLogger>()
            .As<IPerformanceLogger>()
            .WithParameter("developerEvents", new MooseConfig())
            .SingleInstance();

        // Transient: each consumer gets its own installer instance, unlike the registry manager,
        // lookup and manager singletons registered next.
        builder.RegisterType<DriverInstaller>()
            .As<IDriverInstaller>();

        builder.RegisterType<WindowsRegistryManager>()
            .As<IRegistryManager>()
            .SingleInstance();

        builder.RegisterType<DriverLookup>()
            .As<IDriverLookup>()
            .SingleInstance();

        builder.RegisterType<DriverManager>()
            .As<IDriverManager>()
            .SingleInstance();

        builder.RegisterType<MShieldDriverConfigurator>()
            .As<IMShieldDriverConfigurator>()
            .SingleInstance();

        // No lifetime call, so each consumer of any of its interfaces gets a new instance.
        builder.RegisterType<ReferrersProvider>()
            .AsImplementedInterfaces();

        builder.RegisterType<WebProtectionStatisticsProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // Registered only as itself and auto-activated, so the single instance is created at Build
        // without any consumer requesting it.
        builder.RegisterType<WebProtectionStatisticsHandler>()
            .AutoActivate()
            .SingleInstance();

        builder.RegisterType<PipeAvailabilityChecker>()
            .As<IPipeAvailabilityChecker>()
            .SingleInstance();

        builder.RegisterType<Domain.Monitoring.BridaLiaMonitoring>()
            .As<Domain.Monitoring.IBridaLiaMonitoring>()
            .SingleInstance();

        // Exceptions from constructors of auto-activated components surface from this call.
        // Missing dependencies of other components surface only when those components are first
        // resolved.
        return builder.Build();
    }

    /// <summary>
    /// Decides between the PrineVan and standalone implementations. Any exception while resolving
    /// or binding the options counts as "not enabled", so a bad or missing setting falls back to
    /// the standalone engine instead of failing the resolve.
    /// </summary>
    private static bool UsePrineVan(IComponentContext context)
    {
        // Called separately by each implementation factory, at that factory's first resolve and
        // not at Build, so a config problem affects only which implementation is picked.
        try
        {
            // Value binds the configuration section on first access. Both factories read the same
            // PrineVanFileProtectionEnabled flag, so when the options load, file protection and
            // vulnerability detection end up on the same implementation.
            return context.Resolve<IOptions<ThreatProtectionFeatureConfig>>().Value
                .PrineVanFileProtectionEnabled;
        }
        catch
        {
            // feature will be disabled if setting fails to load
            return false;
        }
    }
}
