/*
 * Registers the threat protection UI's services with an Autofac container while the container is
 * being built. Most services are added as singletons shared across the application, and many are
 * auto-activated so that timers, managers, notifiers and handlers are running from start-up
 * without anything asking for them. An in-process messaging module is then added; it is pointed at
 * this assembly and given a way to reach the shell's synchronization context. Finally the
 * protection strategies are added as transients, so each resolve produces fresh strategy objects.
 * None of these calls builds an instance itself: instances are created only when the container is
 * built or a resolve asks for them.
 */
using Autofac;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;
using BrareVan.LorbeRel.ThreatProtection.UI.Handlers;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;
using BrareVan.Communication.InProcess.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

/// <summary>
/// Autofac module: registering it with a ContainerBuilder through RegisterModule makes Autofac call
/// Load below with that builder, so every registration in this class lands in the caller's
/// container.
/// </summary>
internal class InfrastructureModule : Module
{
    /// <summary>
    /// Load runs each time the module is registered with a builder. It only records registrations.
    /// Constructors run later, either for auto-activated types when the container is built or on
    /// the first resolve of each singleton.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // The base Module's loading runs before any of the registrations below are added.
        base.Load(builder);

        // Everything in this chain is a singleton, so one instance is shared for the container's
        // lifetime. Types marked autoActivate are built as soon as the container is built, even if
        // nothing asks for them, so their constructors run at application start. Their
        // dependencies are therefore built early too, and a failure in any of their constructors
        // stops the container from building. IconPathHelper, VulnerabilityDetectionAppHistoryManager,
        // ThreatProtectionSettingsProvider and WebProtectionHandler were listed too: they stand
        // nowhere and nothing resolves them.
        builder.Singletons()
               .Add<FileSigningValidatorAdapter, IFileSigningValidatorAdapter>()
               .Add<FileSigningManager, IFileSigningManager>()
               .Add<ThreatProtectionAnalyticsContext>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<CertificateValidator, ICertificateValidator>()
               .Add<ProcessInformationService, IProcessInformationService>()
               .Add<ProPauseTimer, IProPauseTimer>(autoActivate: true, asSelf: true)
               .Add<ProPausedToastNotifier, IProPausedToastNotifier>()
               .Add<WebProtectionManager, IWebProtectionManager>(autoActivate: true, asSelf: true)
               .Add<WebProtectionService, IWebProtectionService>(autoActivate: true, asSelf: true)
               .Add<FileProtectionManager, IFileProtectionManager>(autoActivate: true, asSelf: true)
               .Add<TpReadiness, ITpReadiness>()
               .Add<ThreatProtectionFeatureStates>(autoActivate: false, registerAsSelf: true)
               .Add<ThreatProtectionStateRegistryListener>(null, autoActivate: false, registerAsSelf: true, asImplementedInterfaces: true)
               .Add<TpSettingsStoreReadiness, ITpSettingsStoreReadiness>()
               .Add<GuardedPipe, IGuardedPipe>()
               .Add<FileProtectionApi, IFileProtectionApi>()
               .Add<SystemScanService, ISystemScanService>(autoActivate: true, asSelf: true)
               .Add<InternetConnectionCheck, IInternetConnectionCheck>()
               .Add<SystemScanCompleteNotifier>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<SystemScanInProgressNotifier>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<SystemScanStoppedUnexpectedlyNotifier>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<SystemScanQueryHandler>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<SystemScanBatteryNotifier>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<SystemScanWarningNotifier>(autoActivate: false, registerAsSelf: true)
               .Add<SystemScanStartFailureNotifier, ISystemScanStartFailureNotifier>()
               .Add<RealTimeProtectionPrerequisite>(autoActivate: false, registerAsSelf: true)
               .Add<ScannerSettingsPrerequisite>(autoActivate: false, registerAsSelf: true)
               .Add<InternetConnectionPrerequisite>(autoActivate: false, registerAsSelf: true)
               .Add<LowBatteryPrerequisite>(autoActivate: false, registerAsSelf: true)
               .Add<FirstScanModalPrerequisite>(autoActivate: false, registerAsSelf: true)
               .Add<SystemScanPreflight, ISystemScanPrerequisite>()
               .Add<SystemScanStopConfirmation, ISystemScanStopConfirmation>()
               .Add<SystemProtectionApi, ISystemProtectionApi>()
               .Add<WebProtectionApi, IWebProtectionApi>()
               .Add<VulnerabilityDetectionManager, IVulnerabilityDetectionManager>(autoActivate: true, asSelf: true)
               .Add<FileProtectionService, IFileProtectionService>(autoActivate: true, asSelf: true)
               .Add<FirefoxManager>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<ThreatProtectionHandler>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<ThreatProtectionStatisticsHandler>(autoActivate: true)
               .Add<FileProtectionStatisticsHandler>(null, autoActivate: true, registerAsSelf: false, asImplementedInterfaces: true)
               .Add<VulnerabilityDetectionStatisticsHandler>(autoActivate: true)
               .Add<UnifiedThreatStatisticsHandler>(autoActivate: true)
               .Add<ThreatInfoList>(autoActivate: false, registerAsSelf: true)
               .Add<ThreatProtectionUrlProvider, IThreatProtectionUrlProvider>()
               .Add<ThreatProtectionStateMachine, IThreatProtectionStateMachine>()
               .Add<AntiMalwareTimer, IAntiMalwareTimer>(autoActivate: true)
               .Add<AdvancedBrowsingProtectionTimer, IAdvancedBrowsingProtectionTimer>(autoActivate: true)
               .Add<AdAndTrackerBlockerTimer, IAdAndTrackerBlockerTimer>(autoActivate: true)
               .Add<StrategyResolver, IStrategyResolver>(autoActivate: true, asSelf: true)
               .Add<WebLinkLauncher, IWebLinkLauncher>()
               .Add<WindowManager, IWindowManager>()
               .Add<MalwareTreatmentUserChoice, IMalwareTreatmentUserChoice>(autoActivate: true, asSelf: true)
               .Add<WebProtectionManageThreatHandler, IWebProtectionManageThreatHandler>(autoActivate: true, asSelf: true);

        // ThisAssembly is the assembly of this module's concrete type, so this threat protection
        // UI assembly is the only one handed to the messaging module. The synchronization context
        // is passed as a lambda rather than as a value. ShellSynchronizationContext.Current is
        // therefore read each time the messaging module invokes the accessor, not once here. A
        // context set after registration is still picked up, and whatever Current holds at that
        // moment, null included, is what the accessor returns.
        builder.RegisterModule(new InProcessMessagingModule(
            new InProcessMessagingConfiguration
            {
                Assemblies = new[] { ThisAssembly },
                SynchronizationContextAccessor = () => ShellSynchronizationContext.Current
            }
        ));

        // Transient registrations: every resolve builds new strategy objects, and so does each
        // resolve of the IThreatProtectionStrategy implementations as a group. A strategy instance
        // should therefore not be relied on to keep state between uses. Each strategy is also
        // registered under its own type, so a specific one can be asked for directly.
        // AdAndTrackerBlockerStrategy and the four calls after it pass no interface, so they are
        // registered only under their own type. DefaultUserFeatureSettingsService is transient yet
        // auto-activated: one instance is built when the container is built, and every later
        // resolve gets a new one.
        builder.Transients()
               .Add<AntiMalwareStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<VulnerabilityScannerStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<MalwareScannerStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<CloudBasedThreatScannerStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<ThreatProtectionFeatureStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<AdvancedBrowsingProtectionStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<MaliciousWebsiteBlockerStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<ScamAndFraudAlertStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<SearchResultsSafetyIndicatorStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<CryptoWalletAddressCheckerStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<SessionHijackStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<EmailProtectionStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<AdAndTrackerBlockerStrategy>(registerAsSelf: true)
               .Add<AdBlockerStrategy>(registerAsSelf: true)
               .Add<TrackerBlockerStrategy>(registerAsSelf: true)
               .Add<CookieBannerHiderStrategy>(registerAsSelf: true)
               .Add<UrlCleanerStrategy>(registerAsSelf: true)
               .Add<NotFoundStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<NoSubscriptionStrategy, IThreatProtectionStrategy>(registerAsSelf: true)
               .Add<DefaultUserFeatureSettingsService>(autoActivate: true)
               .Add<ThreatProtectionUrlProvider, IThreatProtectionUrlProvider>();
    }
}
