/*
 * Drives the adapter side of a Telio VPN connection. On connect it parses the connection's INI
 * config, assigns the adapter address, installs the default route and optionally a local-network
 * route, and sets DNS, retrying the whole setup once after a ResultException. Disconnect, stop and
 * deinitialize remove routes through the route manager, and disconnect can also clear DNS.
 * Subscriptions made in the constructor turn ITelioBase callbacks into this class's StateChanged
 * and ErrorOccurred events or into messages published on the event facade. The meshnet flag on
 * ITelioBase is read at several points to choose the gateway and the netmask, and to decide
 * whether DNS is forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LibTelio;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Connection.Telio;
using BrareVan.LorbeRel.Connection.Telio.Handlers;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Routes;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Dns;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Infrastructure.Dns;
using LorbeRel.Service.Contracts.Models.Settings;
using Polly;
using Polly.Retry;
using static BrareVan.Liberation.OS.IniConfig.VpnConnectionSettingsExtractorExtensions;

using BrareVan.LorbeRel.Connection.Telio.Routes;

using BrareVan.LorbeRel.Connection.Telio.Management.Entities;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public class TelioConnector : ITelioConnector
{
    /// <summary>
    /// The setup policy allows one retry, so the second attempt has retryCount 2, equal to this
    /// value, and that triggers the TelioRecovery notification.
    /// </summary>
    private const int AdapterSetupRetryAmount = 2;

    private static readonly TimeSpan _adapterSetupTimeout = TimeSpan.FromSeconds(8);

    /// <summary>
    /// Retries only on ResultException, once, after an 8 second wait, so SetUpAdapter runs at most
    /// twice. Any other exception type propagates on the first failure.
    /// </summary>
    private readonly AsyncRetryPolicy
        _adapterSetupRetryPolicy = Polly.Policy
            .Handle<ResultException>()
            .WaitAndRetryAsync(1, _ => _adapterSetupTimeout);

    private readonly ITelioBase _telioBase;

    private readonly ILogger _logger;

    private readonly DefaultTelioProperties _defaultTelioProperties;

    private readonly ITelioRouteManager _routeManager;

    private readonly IHandleNetworkManagementErrors _handleNetworkManagementErrors;

    private readonly ITelioAnalytics _telioAnalytics;

    private readonly INetworkAdapterInformationService _adapterInformationService;

    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;

    private readonly IEventFacade _eventFacade;

    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;

    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

    private readonly INetworkInterfaceRepository _networkInterfaceRepository;

    private readonly INetworkManagement _networkManagement;
    private readonly IValsaLiaDnsCleaner _valsaLiaDnsCleaner;

    private static readonly TimeSpan _addRouteSleepTime = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Retries on an unsuccessful result rather than on an exception: up to 5 retries 1 second
    /// apart, 6 attempts in all. If every attempt fails, the last failed result is handed back to
    /// the caller.
    /// </summary>
    private readonly IAsyncPolicy<Result<CommandRunnerResult>> _addRouteRetryPolicy = Policy
        .HandleResult<Result<CommandRunnerResult>>(x => !x.IsSuccess)
        .WaitAndRetryAsync(5, _ => _addRouteSleepTime);

    public TelioConnector(
        ITelioBase telioBase,
        IHandleNetworkManagementErrors handleNetworkManagementErrors,
        ITelioAnalytics telioAnalytics,
        INetworkAdapterInformationService adapterInformationService,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        ILoggerFactory loggerFactory,
        IEventFacade eventFacade,
        IValsaliaAdapterStateProvider valsaliaAdapterStateProvider,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider,
        INetworkInterfaceRepository networkInterfaceRepository,
        INetworkManagement networkManagement,
        ITelioRouteManager routeManager,
        IValsaLiaDnsCleaner valsaLiaDnsCleaner)

    {
        _logger = loggerFactory.CreateLogger<TelioConnector>();
        _telioBase = telioBase;
        _handleNetworkManagementErrors = handleNetworkManagementErrors;
        _telioAnalytics = telioAnalytics;
        _adapterInformationService = adapterInformationService;
        _serviceFeatureConfig = serviceFeatureConfig;
        _eventFacade = eventFacade;
        _valsaliaAdapterStateProvider = valsaliaAdapterStateProvider;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _networkInterfaceRepository = networkInterfaceRepository;
        _networkManagement = networkManagement;
        _routeManager = routeManager;
        _valsaLiaDnsCleaner = valsaLiaDnsCleaner;
        _logger.LogInformation("Starting up TelioConnector");
        _defaultTelioProperties = new DefaultTelioProperties();
        // State changes and errors are re-raised as this class's own events, while link-state
        // changes and ENS connection errors are published through the event facade.
        _telioBase.TelioCallbacks.StateChanged += RaiseStatusChanged;
        _telioBase.TelioCallbacks.TelioLinkStateChanged += RaiseLinkStateChanged;
        _telioBase.TelioCallbacks.TelioVpnConnectionErrorOccurred +=
            RaiseEnsConnectionErrorOccurred;
        _telioBase.ErrorOccurred += HandleTelioError;
        // Reads the version of the assembly that contains TelioConnector.
        TelioVersion = GetAssemblyVersion(typeof(TelioConnector));
    }

    public event EventHandler<TelioEventArgs> StateChanged;

    public event EventHandler<ResultException> ErrorOccurred;

    public string TelioVersion { get; }

    public async Task SendConnectCommand(VpnConnection connection, CancellationToken cancellationToken)
    {
        // The config is parsed once, outside the retry, so a parse failure is not retried.
        var iniConfig = IniConfigParser.Parse(connection.VpnConfig);
        int retryCount = 0;

        // retryCount is captured by the lambda and incremented before each call, giving 1 on the
        // first attempt and 2 on the retry.
        await _adapterSetupRetryPolicy.ExecuteAsync(
            _ => SetUpAdapter(
                iniConfig,
                connection.ExitNodeConnection,
                connection.ForceLocalAccessThroughExitNode,
                ++retryCount),
            cancellationToken);
    }

    public async Task SendDisconnectCommand()
    {
        _logger.LogInformation("Disconnect command called");

        // Exit nodes are dropped first, then the routes tagged "ValsaLia" are removed.
        await _telioBase.DisconnectFromAllExitNodes().ConfigureAwait(false);

        await _routeManager.RouteManager.RemoveCustomAppliedRoutes(
            "ValsaLia").ConfigureAwait(false);

        // This is the same condition that makes ShouldDnsBeSet always return true. ClearDns
        // receives the GetDeviceIndex method itself, not an index fetched beforehand.
        if (_serviceFeatureConfig.CurrentValue.SetDnsOnEveryConnectCall || _telioBase.IsMeshnetRunning)
        {
            await _valsaLiaDnsCleaner
                .ClearDns(_telioBase.GetDeviceIndex)
                .ConfigureAwait(false);
        }
    }

    public async Task Deinitialize()
    {
        _logger.LogInformation("Deinitializing. Getting device index.");

        // The index is read and the main route cleared while ITelioBase is still initialized.
        var index = await _telioBase.GetDeviceIndex().ConfigureAwait(false);

        _logger.LogInformation("Device index {index}. Clearing main route", index);

        await CleanMainVpnRoute(index).ConfigureAwait(false);

        _logger.LogInformation("Route cleared. Deinitializing TelioBase");

        var result = await _telioBase.Deinitialize().ConfigureAwait(false);

        // A failed deinitialize result is only logged as a warning, and the method returns
        // normally.
        if (!result.IsSuccess)
        {
            _logger.LogWarning("Deinitialization error. {error}", result.ToString());

            return;
        }

        _logger.LogInformation("Deinitialized successfully.");
    }

    public async Task StopAndCleanAdapter()
    {
        _logger.LogInformation("Executing Valsalia rules cleanup");

        // The device index is read before the adapter is stopped.
        var deviceIndex = await _telioBase.GetDeviceIndex().ConfigureAwait(false);

        var resultStopAdapter = await _telioBase.StopAdapter(true, false);

        // Routes are cleared whatever the stop outcome. Only then is the stop result validated, so
        // a failed stop still leaves the default routes removed.
        await CleanMainVpnRoute(deviceIndex);

        resultStopAdapter.ValidateResultOrThrow();
    }

    public string LastTelioError()
    {
        // Returns the last error text recorded by the Telio callbacks; nothing in this class
        // resets it.
        return _telioBase.TelioCallbacks.LastError;
    }

    private async Task CleanMainVpnRoute(uint deviceIndex)
    {
        await _routeManager.RouteManager.ClearRoute("0.0.0.0", "10.5.0.1", "0.0.0.0", deviceIndex.ToString());
        await _routeManager.RouteManager.ClearRoute("0.0.0.0", "100.64.0.1", "0.0.0.0", deviceIndex.ToString());
    }

    private async Task SetUpAdapter(
        IniConfig config,
        bool isExit,
        bool forceLocalAccessThroughExitNode,
        int retryCount)
    {
        _logger.LogInformation("Setting adapter for telio connection");

        // The index is fetched once and shared by the routing task and the optional DNS task,
        // which run in parallel on the thread pool.
        uint deviceIndex = await _telioBase.GetDeviceIndex();

        var tasks = new List<Task>(1)
        {
            Task.Run(() => ConfigureAdapterRouting(config, isExit, forceLocalAccessThroughExitNode, deviceIndex)),
        };

        string[] dnsAddressesToSet = GetDnsAddresses(config);
        bool shouldDnsBeSet = await ShouldDnsBeSet(dnsAddressesToSet);
        if (shouldDnsBeSet)
        {
            var setupDnsTask = Task.Run(() => SetupDns(config, deviceIndex));

            tasks.Add(setupDnsTask);
        }

        // WhenAll waits for both tasks and rethrows a failure, which lets the setup policy retry
        // on a ResultException.
        await Task.WhenAll(tasks);

        // Only the second attempt reports recovery. That notification is not awaited, whereas the
        // success notification below is.
        if (retryCount == AdapterSetupRetryAmount)
        {
            _telioAnalytics.NotifyAsync(
                    LiberationVpnAnalyticsEventType.TelioRecovery,
                    "Successfully retried setting up adapter from telio side")
                .SafeIgnore(_logger);
        }

        await _telioAnalytics.NotifyAsync(
            LiberationVpnAnalyticsEventType.ConnectionSetupSuccess,
            "valsalia_adapter_configuration");
    }

    private async Task SetupDns(IniConfig config, uint deviceIndex)
    {
        try
        {
            _logger.LogInformation("Setting DNS configuration");

            // The DNS list is parsed again from the config here. The result goes to the error
            // handler together with the DNS fallback count and the DNS error code.
            string[] dnsAddressesToSet = GetDnsAddresses(config);

            var dnsResult = await _networkManagement
                .SetDnsWithFallbacks(deviceIndex, dnsAddressesToSet);

            _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(
                dnsResult,
                LiberationVpnAnalyticsEventType.DnsConfigurationFailure,
                TelioConstants.FallbackAmountForDns,
                ErrorCode.DnsConfigurationFailure);

            // Refreshes the stored network interfaces in the background; DNS setup completes
            // without waiting for it.
            Task.Run(_networkInterfaceRepository.UpdateCurrentNetworkInterfaces).SafeIgnore(_logger);
        }
        catch
        {
            // Only logs and rethrows, so the failure still reaches Task.WhenAll and the retry
            // policy.
            _logger.LogInformation("Adapter DNS setup with retry failed");

            throw;
        }
    }

    private async Task ConfigureAdapterRouting(IniConfig config, bool isExit, bool forceLocalAccessThroughExitNode, uint deviceIndex)
    {
        try
        {
            var state = await _valsaliaAdapterStateProvider.GetAdapterState().ConfigureAwait(false);
            // IP assignment is skipped when the adapter is NotFound or NotReady, but routes are
            // still applied in either case.
            if (state != ValsaliaAdapterState.NotFound && state != ValsaliaAdapterState.NotReady)
            {
                _logger.LogInformation("Configuring adapter");

                var ipAddress = IPAddress.Parse(config.AdapterAddress());

                // The netmask follows the meshnet state, matching the gateway choice in
                // ApplyRoutes.
                var networkMask = _telioBase.IsMeshnetRunning
                    ? IPAddress.Parse(_defaultTelioProperties.MeshnetVpnAdapterNetMask)
                    : IPAddress.Parse(_defaultTelioProperties.VpnAdapterNetMask);
                var configureIpResult = await _telioBase.ConfigureAdapterIpAddressAsync(ipAddress, networkMask);
                if (!configureIpResult.IsSuccess)
                {
                    // The single error message is wrapped in an array to fit the same handler used
                    // for DNS results.
                    _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(
                        new[] { configureIpResult.ErrorMessage },
                        LiberationVpnAnalyticsEventType.AdapterSetupFailure,
                        TelioConstants.FallbackAmountForIp,
                        ErrorCode.AdapterConfigurationFailure);
                }
            }

            await ApplyRoutes(config, isExit, forceLocalAccessThroughExitNode, deviceIndex).ConfigureAwait(false);
        }
        catch
        {
            // On any failure, lists the installed adapters for diagnosis and rethrows the
            // exception unchanged.
            _logger.LogInformation(
                "Adapter ips setup with retry failed. Devices info: {installedAdapters}",
                string.Join(", ", WmiDns.InstalledAdapters()));

            throw;
        }
    }

    private async Task ApplyRoutes(
        IniConfig config,
        bool isExit,
        bool forceLocalAccessThroughExitNode,
        uint deviceIndex)
    {
        // The gateway depends on the meshnet state; CleanMainVpnRoute removes both variants.
        string valsaLiaGateway = _telioBase.IsMeshnetRunning ? "100.64.0.1" : "10.5.0.1";
        await _routeManager.RouteManager.SetRoute("0.0.0.0", valsaLiaGateway, "0.0.0.0", deviceIndex.ToString());

        var mainAdapter = _adapterInformationService.GetMainNetworkAdapterInformation();

        // The local route needs an exit-node connection, the per-connection request and the
        // feature flag, plus a main adapter whose network and IPv4 mask are known.
        if (isExit && forceLocalAccessThroughExitNode
            && _serviceFeatureConfig.CurrentValue.ForceLocalAccessThroughExitNodeEnabled
            && mainAdapter is not null
            && mainAdapter.Network is not null
            && mainAdapter.Ipv4Mask is not null)
        {
            // Sends the main adapter's local network through the ValsaLia adapter address. Unlike
            // the default route, no interface index is passed.
            var setLocalRouteResult = await _addRouteRetryPolicy.ExecuteAsync(
                _ => _routeManager.RouteManager.SetRoute(
                    mainAdapter.Network.ToString(),
                    config.AdapterAddress(),
                    mainAdapter.Ipv4Mask.ToString()),
                CancellationToken.None).ConfigureAwait(false);

            // A failure after all retries is only logged and does not fail the adapter setup.
            if (setLocalRouteResult.IsSuccess)
            {
                _logger.LogInformation("Local network will go through ValsaLia adapter");
            }
            else
            {
                _logger.LogError(
                    "Failed to apply local network rule to go through ValsaLia adapter with error: {error}",
                    setLocalRouteResult.ErrorMessage.ToString());
            }
        }
    }

    private void RaiseStatusChanged(object sender, TelioEventArgs state)
    {
        // Forwards the original sender unchanged.
        StateChanged?.Invoke(sender, state);
    }

    private void RaiseLinkStateChanged(object sender, TelioLinkStateEventArgs e)
    {
        _logger.LogInformation(
            "No-net hinting link state changed: {previous} -> {new}",
            e.PreviousLinkState,
            e.LinkState);

        // PublishAsync is not awaited, so the callback returns without waiting for subscribers.
        _eventFacade.PublishAsync(new TelioLinkStateChanged(e.PreviousLinkState, e.LinkState));
    }

    private string GetAssemblyVersion(Type type)
    {
        return type.Assembly.GetName().Version!.ToString();
    }

    private void HandleTelioError(object sender, ResultException e)
    {
        ErrorOccurred?.Invoke(sender, e);
    }

    /*
     * The idea is to avoid setting DNS if correct DNS addresses are already set on adapter.
     */
    private Task<bool> ShouldDnsBeSet(string[] dnsAddressesToSet)
    {
        // DNS is always set when forced by config or when meshnet is running. Otherwise setting is
        // skipped only when the adapter already holds exactly the wanted servers.
        if (_serviceFeatureConfig.CurrentValue.SetDnsOnEveryConnectCall || _telioBase.IsMeshnetRunning)
        {
            return Task.FromResult(true);
        }

        _logger.LogInformation("Checking if DNS addresses are already set");

        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out NetworkInterface? networkAdapter);
        // Without the ValsaLia adapter there is nothing to compare against, so DNS is set.
        if (networkAdapter is null)
        {
            return Task.FromResult(true);
        }

        IPAddressCollection currentDnsServers = networkAdapter.GetIPProperties().DnsAddresses;

        _logger.LogInformation("Parsing DNS addresses");
        var dnsAddressesToSetList = new List<IPAddress>(dnsAddressesToSet.Length);
        foreach (string dnsToParse in dnsAddressesToSet)
        {
            if (IPAddress.TryParse(dnsToParse.Trim(), out IPAddress iPAddress))
            {
                dnsAddressesToSetList.Add(iPAddress);
                continue;
            }

            // Any entry that fails to parse ends the comparison and forces DNS to be set.
            _logger.LogInformation("Can't parse '{dnsToParse}'", dnsToParse);
            return Task.FromResult(true);
        }

        bool correctDnsAlreadySet = dnsAddressesToSetList.All(currentDnsServers.Contains) &&
                                    currentDnsServers.Count == dnsAddressesToSet.Length;

        _logger.LogInformation("Correct DNS addresses already set: {addressesAlreadySet}", correctDnsAlreadySet);

        return Task.FromResult(!correctDnsAlreadySet);
    }

    private string[] GetDnsAddresses(IniConfig config)
    {
        return Array.ConvertAll(config.DNS().Split(new[] { ','}, StringSplitOptions.RemoveEmptyEntries), x => x.Trim());
    }

    private void RaiseEnsConnectionErrorOccurred(object sender, EnsConnectionError error)
    {
        _logger.LogInformation("Telio VPN connection error reported by ENS: {error}", error);
        // Published synchronously, unlike the link-state message.
        _eventFacade.Publish(new EnsConnectionErrorOccurred(error));
    }
}
