/*
 * Autofac module that wires the VPN feature's analytics setters, event handlers, retry strategies
 * and services into the container. Load runs four registration groups in a fixed sequence. The
 * services group ends by adding three configuration-backed DNS host sets and the protocol-rotation
 * test-group strategies. Most types go through the shared fluent Singletons()/Transients()
 * extension. The DNS host sets use Autofac's own Register API so each can be built from an
 * IConfiguration section.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using BrareVan.LorbeRel.Vpn.Analytics;
using BrareVan.LorbeRel.Vpn.DnsWhitelisting;
using BrareVan.LorbeRel.Vpn.Helpers;
using BrareVan.LorbeRel.Vpn.Handlers;
using BrareVan.LorbeRel.Vpn.Services;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using BrareVan.LorbeRel.Vpn.Services.Retry;
using BrareVan.LorbeRel.Vpn.States;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Vpn.Configuration;

public class VpnModule : Module
{
    /// <summary>
    /// Autofac calls Load when this module is registered with a ContainerBuilder. When several
    /// registrations expose the same service, resolving a single instance yields the last one
    /// registered. Reordering these calls can therefore change which implementation wins.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        RegisterAnalytics(builder);
        RegisterHandlers(builder);
        RegisterRetryStrategies(builder);
        RegisterServices(builder);
    }

    private static void RegisterAnalytics(ContainerBuilder builder)
    {
        // Both setters are exposed through their implemented interfaces. For
        // DedicatedServersContextSetter that includes IEventHandler<DedicatedServerListUpdated>.
        builder
            .Singletons()
            .Add<DedicatedServersContextSetter>(asImplementedInterfaces: true)
            .Add<CalroRioTransportAbTestGroupSetter>(asImplementedInterfaces: true);
    }

    private static void RegisterHandlers(ContainerBuilder builder)
    {
        // StartVpnQuickConnectHandler is the only entry here registered without
        // asImplementedInterfaces. It takes the generateNotStartable: false and
        // enableAutoActivation: true pair that ConnectionStateReporter and
        // ConnectionCommandHandler also receive below.
        builder
            .Singletons()
            .Add<VpnConnectionAnalyticsHandler>(asImplementedInterfaces: true)
            .Add<VpnEventQueueProcessor>(asImplementedInterfaces: true)
            .Add<VpnStateCheckTask>(asImplementedInterfaces: true)
            .Add<VpnConnectionTimeoutHandler>(asImplementedInterfaces: true)
            .Add<NoNetRetryHandler>(asImplementedInterfaces: true)
            .Add<ServiceStatusFeatureNotifier>(asImplementedInterfaces: true)
            .Add<UserChangeStatesNotifier>(asImplementedInterfaces: true)
            .Add<VpnConnectionStateNotifier>(asImplementedInterfaces: true)
            .Add<NoNetAnalyticsSendFacade>(asImplementedInterfaces: true)
            .Add<VpnConnectionStatePipeBridge>(asImplementedInterfaces: true)
            .Add<EnsConnectionErrorReconnectHandler>(asImplementedInterfaces: true)
            .Add<ConnectionLimitTracker>(asImplementedInterfaces: true)
            .Add<VpnConnectionChangingCallbackHandler>(asImplementedInterfaces: true)
            .Add<StartVpnQuickConnectHandler>(
                generateNotStartable: false,
                enableAutoActivation: true);

        // These three types are added through Transients() rather than Singletons(), unlike every
        // other group in this method.
        builder
            .Transients()
            .Add<VpnConnectionSynchronizer>(asImplementedInterfaces: true)
            .Add<ConnectionRetryEndedHandler>(asImplementedInterfaces: true)
            .Add<ServerProviderAppProxy>(asImplementedInterfaces: true);
    }

    private static void RegisterRetryStrategies(ContainerBuilder builder)
    {
        builder
            .Singletons()
            .Add<ContinuousAutoConnectWithProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<ContinuousAutoConnectWithoutProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<CalroRioObfuscatedAutoConnectRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<ContinuousWithProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<ContinuousWithoutProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<CalroRioObfuscatedRetryStrategy>(asImplementedInterfaces: true, asSelf: true);
    }

    /// <summary>
    /// Not called from Load. RegisterServices invokes it last, so these two strategies are
    /// registered after the six in RegisterRetryStrategies and after every service.
    /// </summary>
    private static void RegisterWhisperServerRotationTestGroups(ContainerBuilder builder)
    {
        builder
            .Singletons()
            .Add<TestingGroupAContinuousWithProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true)
            .Add<TestingGroupBContinuousWithProtocolRotationRetryStrategy>(asImplementedInterfaces: true, asSelf: true);
    }

    private static void RegisterServices(ContainerBuilder builder)
    {
        // Two registration forms are mixed here. Add<Impl, IService> names one service interface
        // explicitly, while asImplementedInterfaces exposes whatever the class implements.
        // VpnConnectionController is the only entry in this list that is also registered as
        // itself.
        builder
            .Singletons()
            .Add<ConnectionAnalyticService, IConnectionAnalyticService>(generateNotStartable: false)
            .Add<ConnectionStateReporter>(generateNotStartable: false, enableAutoActivation: true)
            .Add<ConnectionCommandHandler>(generateNotStartable: false, enableAutoActivation: true)
            .Add<ConnectionCompatibilityService, IConnectionCompatibilityService>()
            .Add<ConnectionPermissionChecker, IConnectionPermissionChecker>()
            .Add<VpnConnectionErrorReconnectChecker, IVpnConnectionErrorReconnectChecker>()
            .Add<ConnectionSuccessCounter, IConnectionSuccessCounter>()
            .Add<OpenVPNErrorFormatter, IOpenVpnErrorFormatter>(generateNotStartable: false)
            .Add<RetryConnectionStrategyPicker, IRetryConnectionStrategyPicker>(generateNotStartable: false)
            .Add<CalroRioTransportOrderParser, ICalroRioTransportOrderParser>(generateNotStartable: false)
            .Add<CalroRioTransportRotator, ICalroRioTransportRotator>()
            .Add<RetrySettingsManager, IRetrySettingsManager>()
            .Add<ConnectionRetryStartupService, IConnectionRetryStartupService>()
            .Add<StayConnectedToVpnManager, IStayConnectedToVpnManager>(generateNotStartable: false)
            .Add<VpnConnection, IVpnConnection>()
            .Add<LastPickedServersRepository>(asImplementedInterfaces: true)
            .Add<AutoConnector>(asImplementedInterfaces: true)
            .Add<VpnConnectionController>(asImplementedInterfaces: true, asSelf: true)
            .Add<VpnConnectionPauseService, IVpnConnectionPauseService>()
            .Add<VpnConnectionRetryService, IVpnConnectionRetryService>()
            .Add<VpnConnectionService, IVpnConnectionService>()
            .Add<VpnConnectionSettingsProvider, IVpnConnectionSettingsProvider>(generateNotStartable: false)
            .Add<VpnConnectionStateService, IVpnConnectionStateService>()
            .Add<VpnServiceRemote, IVpnServiceRemote>()
            .Add<PipeAvailabilityChecker, IPipeAvailabilityChecker>(generateNotStartable: false)
            .Add<VpnConnectionAfterRestartService>(asImplementedInterfaces: true)
            .Add<LastVpnStateResumer>(asImplementedInterfaces: true)
            .Add<UserConnectionIntentSetting>(asImplementedInterfaces: true)
            .Add<UserConnectionIntentSettingUpdater>(asImplementedInterfaces: true)
            .Add<VpnConnectionDropFailsafe, IVpnConnectionDropFailsafe>(generateNotStartable: false)
            .Add<VpnConnectionRestoreService, IVpnConnectionRestoreService>(generateNotStartable: false)
            .Add<VpnConnectionDropFailsafeStarter>(asImplementedInterfaces: true)
            .Add<ServerStatusValidator>(asImplementedInterfaces: true)
            .Add<ConnectionNotificationsHelper, IConnectionNotificationsHelper>()
            .Add<UiConnectParametersHelper>(asImplementedInterfaces: true)
            .Add<VpnServerQueryHelper>(asImplementedInterfaces: true)
            .Add<CyberSecManager>(asImplementedInterfaces: true)
            .Add<VpnDnsHosts>(asImplementedInterfaces: true)
            .Add<WhitelistedDnsHosts>(asImplementedInterfaces: true);
        // Each interface gets its own ConfiguredDnsHosts bound to a different section. For
        // example, ICyberSecDnsHosts reads "Dns:CyberSec" and ICustomDnsHosts reads
        // "CustomDns:Hosts".
        RegisterDnsHosts<ICyberSecDnsHosts>(builder, "Dns:CyberSec");
        RegisterDnsHosts<ICustomDnsHosts>(builder, "CustomDns:Hosts");
        RegisterDnsHosts<IMeshnetDnsHosts>(builder, "Dns:Meshnet");

        // Kept as the final step so the test-group strategies follow all other registrations in
        // this module.
        RegisterWhisperServerRotationTestGroups(builder);
    }

    /// <summary>
    /// The lambda runs when T is first resolved, so IConfiguration must be resolvable from the
    /// container at that point. SingleInstance then reuses that one object for every later request
    /// for T. Each call creates a separate registration, so the three DNS interfaces never share an
    /// instance.
    /// </summary>
    private static void RegisterDnsHosts<T>(ContainerBuilder builder, string section) where T : notnull =>
        builder.Register(c => new ConfiguredDnsHosts(c.Resolve<IConfiguration>(), section)).As<T>().SingleInstance();
}
