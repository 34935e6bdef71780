/*
 * Drives a VPN or exit-node connection through the telio base object. Connecting parses the INI
 * config, makes sure the adapter exists, connects to the peer and then sets up the adapter under a
 * one-retry policy. Setup configures the adapter IP, the default route and an optional
 * local-network route, and runs DNS setup alongside when it is needed. Disconnect, Deinitialize
 * and StopAndCleanAdapter undo the routes, DNS or adapter, clearing both default routes by device
 * index. Callbacks from the library are wired in the constructor and either forwarded as this
 * class's events or published through the event facade.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LibTelio;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Connection.Telio.Handlers;
using BrareVan.LorbeRel.Connection.Telio.Management.Entities;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Routes;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Dns;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Infrastructure.Dns;
using LorbeRel.Service.Contracts.Models.Settings;
using Polly;
using Polly.Retry;

namespace BrareVan.LorbeRel.Connection.Telio.Management
{
    public class TelioConnector : ITelioConnector
    {
        /// <summary>
        /// Despite its name, this is used only as the wait before the single adapter-setup retry.
        /// No attempt is cut off after it.
        /// </summary>
        private static readonly TimeSpan _adapterSetupTimeout = TimeSpan.FromSeconds(8);
        /// <summary>
        /// Pause between each try of the local-network route in ApplyRoutes.
        /// </summary>
        private static readonly TimeSpan _addRouteSleepTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// This is compared with the attempt counter, not passed to the policy. The first attempt
        /// makes retryCount 1 and the one retry makes it 2, so a match means the retried attempt is
        /// the one that succeeded.
        /// </summary>
        private const int AdapterSetupRetryAmount = 2;

        private readonly ITelioBase _telioBase;
        /// <summary>
        /// Supplies the two adapter netmasks, one for meshnet and one for plain VPN, that
        /// ConfigureAdapterRouting chooses between.
        /// </summary>
        private readonly DefaultTelioProperties _defaultTelioProperties = new();
        private readonly ILogger _logger;
        private readonly IHandleNetworkManagementErrors _handleNetworkManagementErrors;
        private readonly ITelioRouteManager _routeManager;
        private readonly AsyncRetryPolicy _adapterSetupRetryPolicy;
        private readonly ITelioAnalytics _telioAnalytics;
        private readonly IAsyncPolicy<Result<CommandRunnerResult>> _addRouteRetryPolicy;
        private readonly INetworkAdapterInformationService _adapterInformationService;
        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
        private readonly IEventFacade _eventFacade;
        private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
        private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;
        private readonly INetworkManagement _networkManagement;
        private readonly IValsaLiaDnsCleaner _valsaLiaDnsCleaner;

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

            // Handles only ResultException. After a first failed setup it waits 8 s and tries once
            // more, for at most two attempts. Any other exception type reaches the caller at once.
            _adapterSetupRetryPolicy = Policy
                .Handle<ResultException>()
                .WaitAndRetryAsync(1, _ => _adapterSetupTimeout);

            // Retries while the route result is unsuccessful, up to five more times at 1 s apart,
            // so at most six tries. After the last try the failed result is returned rather than
            // thrown.
            _addRouteRetryPolicy = Policy
                .HandleResult<Result<CommandRunnerResult>>(x => !x.IsSuccess)
                .WaitAndRetryAsync(5, _ => _addRouteSleepTime);

            // Library callbacks are wired here, so events start flowing as soon as the connector
            // is built, before any connect call.
            _telioBase.TelioCallbacks.StateChanged += RaiseStatusChanged;
            _telioBase.TelioCallbacks.TelioLinkStateChanged += RaiseLinkStateChanged;
            _telioBase.TelioCallbacks.TelioVpnConnectionErrorOccurred += RaiseEnsConnectionErrorOccurred;
            _telioBase.ErrorOccurred += HandleTelioError;

            // This reads the version of the assembly that contains TelioConnector, and the
            // null-forgiving operator makes a missing version throw here.
            TelioVersion = GetAssemblyVersion(typeof(TelioConnector));
        }

        public event EventHandler<TelioEventArgs>? StateChanged;
        public event EventHandler<ResultException>? ErrorOccurred;
        public string TelioVersion { get; }

        public async Task SendConnectCommand(VpnConnection connection, CancellationToken ct)
        {
            // A null VpnConfig is passed to the parser as an empty string.
            var iniConfig = IniConfigParser.Parse(connection.VpnConfig ?? string.Empty);
            // Captured by the retry lambda and incremented before each attempt, so SetUpAdapter
            // sees 1 and then 2.
            var retryCount = 0;

            // The library reports the tunnel's states (StateChanged) once it runs the adapter with the config's key and
            // is connected to the config's peer.
            await _telioBase.EnsureCreateAdapter(iniConfig.PrivateKey(), connection.ExitNodeConnection
                ? AdapterCreationReason.ConnectionToExitNode : AdapterCreationReason.ConnectionToVpn, ct).ValidateResultOrThrow();
            // Connects with the peer key, allowed IPs and endpoint from the same parsed config. It
            // only runs once adapter creation has been validated.
            await _telioBase.ConnectToExitNode(iniConfig.PublicKey(), iniConfig.AllowedIPs(), iniConfig.Endpoint(),
                connection.UsePostQuantumEncryption, ct).ValidateResultOrThrow();

            // The policy task is awaited, so this method returns after the adapter is configured.
            // A failure after the retry reaches the caller.
            // CancellationToken.None means the setup cannot be cancelled through ct.
            await _adapterSetupRetryPolicy.ExecuteAsync(_ =>
                SetUpAdapter(iniConfig, connection.ExitNodeConnection, connection.ForceLocalAccessThroughExitNode, ++retryCount), CancellationToken.None);
        }

        public async Task SendDisconnectCommand()
        {
            _logger.LogInformation("Disconnect command called");

            // Steps run in order: first the exit nodes are dropped, then the custom routes on the
            // adapter named by the constant are removed.
            await _telioBase.DisconnectFromAllExitNodes().ConfigureAwait(false);
            await _routeManager.RouteManager.RemoveCustomAppliedRoutes(global::LorbeRel.Core.Common.Consts.ValsaliaAdapterName).ConfigureAwait(false);

            // This mirrors the first check in ShouldDnsBeSet. When DNS is forced on every connect
            // or meshnet is running, the DNS set at connect is cleared here.
            if (_serviceFeatureConfig.CurrentValue.SetDnsOnEveryConnectCall || _telioBase.IsMeshnetRunning)
            {
                // The GetDeviceIndex method itself is handed over, not an index value, so ClearDns
                // decides when to ask for it.
                await _valsaLiaDnsCleaner.ClearDns(_telioBase.GetDeviceIndex).ConfigureAwait(false);
            }
        }

        public async Task Deinitialize()
        {
            _logger.LogInformation("Deinitializing. Getting device index");
            // The index is read before the base deinitializes, because route cleanup below needs
            // it.
            var deviceIndex = await _telioBase.GetDeviceIndex();

            _logger.LogInformation("Device index {index}. Clearing main route", deviceIndex);
            await CleanMainVpnRoute(deviceIndex);

            _logger.LogInformation("Route cleared. Deinitializing TelioBase");
            // A failed deinitialization is only logged here, unlike StopAndCleanAdapter, which
            // throws.
            var result = await _telioBase.Deinitialize();

            if (!result.IsSuccess)
            {
                _logger.LogWarning("Deinitialization error. {error}", result.ToString());
            }
            else
            {
                _logger.LogInformation("Deinitialized successfully");
            }
        }

        public async Task StopAndCleanAdapter()
        {
            _logger.LogInformation("Executing Valsalia rules cleanup");

            var deviceIndex = await _telioBase.GetDeviceIndex();

            // The stop result is held rather than checked at once, so route cleanup still runs
            // when stopping fails. The failure surfaces only after that, at the validation below.
            var resultStopAdapter = await _telioBase.StopAdapter(true);
            await CleanMainVpnRoute(deviceIndex);

            resultStopAdapter.ValidateResultOrThrow();
        }

        public string LastTelioError()
        {
            return _telioBase.TelioCallbacks.LastError;
        }

        /// <summary>
        /// Removes the default route through both gateways that ApplyRoutes can pick from, so
        /// callers need not know whether meshnet was running when the route was set.
        /// </summary>
        private async Task CleanMainVpnRoute(uint deviceIndex)
        {
            await _routeManager.RouteManager.ClearRoute("0.0.0.0", "10.5.0.1", "0.0.0.0", deviceIndex.ToString());
            await _routeManager.RouteManager.ClearRoute("0.0.0.0", "100.64.0.1", "0.0.0.0", deviceIndex.ToString());
        }

        /// <summary>
        /// Routing always runs, and DNS runs in parallel only when ShouldDnsBeSet agrees. If either
        /// task throws, awaiting WhenAll rethrows, which lets the retry policy rerun the whole
        /// method when the exception is a ResultException.
        /// </summary>
        private async Task SetUpAdapter(IniConfig config, bool isExit, bool forceLocalAccessThroughExitNode, int retryCount)
        {
            _logger.LogInformation("Setting adapter for telio connection");

            var deviceIndex = await _telioBase.GetDeviceIndex();

            var tasks = new System.Collections.Generic.List<Task>(1)
                { Task.Run(() => ConfigureAdapterRouting(config, isExit, forceLocalAccessThroughExitNode, deviceIndex)) };

            // The DNS list is built here for the check and built again from the same config inside
            // SetupDns.
            if (await ShouldDnsBeSet(GetDnsAddresses(config)))
            {
                var setupDnsTask = Task.Run(() => SetupDns(config, deviceIndex));
                tasks.Add(setupDnsTask);
            }

            await Task.WhenAll(tasks);

            // This fires only when the second, retried attempt gets past WhenAll. It is
            // fire-and-forget with SafeIgnore, so an analytics failure does not fail setup.
            if (retryCount == AdapterSetupRetryAmount)
            {
                _telioAnalytics.NotifyAsync(
                        LiberationVpnAnalyticsEventType.ValsaLiaSetupError,
                        "Successfully retried setting up adapter from telio side")
                    .SafeIgnore(_logger);
            }

            // This notification is awaited, so if it throws, the current attempt fails with it.
            await _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.ValsaliaAdapterConfiguration, "valsalia_adapter_configuration");
        }

        private async Task SetupDns(IniConfig config, uint deviceIndex)
        {
            try
            {
                _logger.LogInformation("Setting DNS configuration");

                var dnsAddresses = GetDnsAddresses(config);
                // The fallback behavior lives in INetworkManagement. The result then goes to the
                // error handler along with the DNS substep and error code.
                var result = await _networkManagement.SetDnsWithFallbacks(deviceIndex, dnsAddresses);
                _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(result,
                    LiberationVpnAnalyticsEventType.ValsaLiaDnsSetupError,
                    (int)TelioNetworkOperationSubStep.SettingDns,
                    ErrorCode.LorbeRelNetworkSettingDNS);

                // Refreshing the interface list is started without being awaited, so it does not
                // delay adapter setup.
                Task.Run(() => _networkInterfaceRepository.UpdateCurrentNetworkInterfaces()).SafeIgnore(_logger);
            }
            catch
            {
                _logger.LogInformation("Adapter DNS setup with retry failed");

                throw;
            }
        }

        private async Task ConfigureAdapterRouting(IniConfig config, bool isExit, bool forceLocalAccessThroughExitNode, uint deviceIndex)
        {
            try
            {
                var adapterState = await _valsaliaAdapterStateProvider.GetAdapterState();
                // If the adapter is already Connecting or Connected, the IP step is skipped, but
                // routes below are applied in every case.
                var adapterIsSetUp = adapterState is ValsaliaAdapterState.Connecting
                    or ValsaliaAdapterState.Connected;

                if (!adapterIsSetUp)
                {
                    _logger.LogInformation("Configuring adapter");

                    IPAddress valsaliaAdapterIp = IPAddress.Parse(config.AdapterAddress());
                    // The mask follows IsMeshnetRunning, which is the same flag ApplyRoutes uses
                    // to pick the gateway.
                    var addressMask = _telioBase.IsMeshnetRunning
                        ? IPAddress.Parse(_defaultTelioProperties.MeshnetVpnAdapterNetMask)
                        : IPAddress.Parse(_defaultTelioProperties.VpnAdapterNetMask);
                    var configurationResult = await _telioBase.ConfigureAdapterIpAddressAsync(valsaliaAdapterIp, addressMask);

                    if (!configurationResult.IsSuccess)
                    {
                        // The single error message is wrapped in an array to fit the handler's
                        // list-of-errors form used for DNS results.
                        _handleNetworkManagementErrors.ParseErrorFromSettingNetwork(
                            new[] { configurationResult.ErrorMessage },
                            LiberationVpnAnalyticsEventType.ValsaLiaAdapterIpSetupError,
                            (int)TelioNetworkOperationSubStep.AddingIpAddress,
                            ErrorCode.LorbeRelNetworkDeviceNotFound);
                    }
                }

                await ApplyRoutes(config, isExit, forceLocalAccessThroughExitNode, deviceIndex);
            }
            catch
            {
                // Before rethrowing, this lists the installed adapters, which helps when the
                // adapter IP setup failed.
                _logger.LogInformation(
                    "Adapter ips setup with retry failed. Devices info: {InstalledAdapters}", string.Join(", ", WmiDns.InstalledAdapters()));

                throw;
            }
        }

        private async Task ApplyRoutes(IniConfig config, bool isExit, bool forceLocalAccessThroughExitNode, uint deviceIndex)
        {
            var vpnIpAddress = _telioBase.IsMeshnetRunning ? "100.64.0.1" : "10.5.0.1";
            await _routeManager.RouteManager.SetRoute(
                IPAddress.Any.ToString(),
                vpnIpAddress,
                IPAddress.Any.ToString(),
                deviceIndex.ToString());

            var mainAdapter = _adapterInformationService.GetMainNetworkAdapterInformation();
            if (isExit && forceLocalAccessThroughExitNode && _serviceFeatureConfig.CurrentValue.ForceLocalAccessThroughExitNodeEnabled &&
                mainAdapter is { Network: not null, Ipv4Mask: not null })
            {
                // This overload takes no device index, and after the last failed try it returns
                // the failed result, which is only logged below.
                var result = await _addRouteRetryPolicy.ExecuteAsync(_ => _routeManager.RouteManager.SetRoute(mainAdapter.Network.ToString(),
                    config.AdapterAddress(), mainAdapter.Ipv4Mask.ToString()), CancellationToken.None);
                if (result.IsSuccess)
                {
                    _logger.LogInformation("Local network will go through ValsaLia adapter");
                }
                else
                {
                    _logger.LogError("Failed to apply local network rule to go through ValsaLia adapter with error: {Error}",
                        result.ErrorMessage.ToString());
                }
            }
        }

        private void RaiseStatusChanged(object? sender, TelioEventArgs state)
        {
            // Forwards the library's original sender and arguments unchanged.
            StateChanged?.Invoke(sender, state);
        }

        private void RaiseLinkStateChanged(object? _, TelioLinkStateEventArgs e)
        {
            _logger.LogInformation("No-net hinting link state changed: {Previous} -> {New}", e.PreviousLinkState, e.LinkState);
            // The publish task is not awaited, so the callback returns at once.
            _eventFacade.PublishAsync(new TelioLinkStateChanged(e.PreviousLinkState, e.LinkState));
        }

        private static string GetAssemblyVersion(Type type)
        {
            return type.Assembly.GetName().Version!.ToString();
        }

        private void HandleTelioError(object? sender, ResultException e)
        {
            // Forwards the library error with its original sender to this class's ErrorOccurred
            // subscribers.
            ErrorOccurred?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns true, meaning DNS must be set, when DNS is forced, meshnet runs, the adapter is
        /// not found, or any address fails to parse. It returns false only when the adapter holds
        /// every desired address and exactly as many addresses.
        /// </summary>
        private Task<bool> ShouldDnsBeSet(string[] dnsAddressesToSet)
        {
            if (_serviceFeatureConfig.CurrentValue.SetDnsOnEveryConnectCall || _telioBase.IsMeshnetRunning)
            {
                return Task.FromResult(true);
            }

            _logger.LogInformation("Checking if DNS addresses are already set");

            // The boolean return value is ignored, and the null check below decides instead.
            _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var adapter);

            if (adapter == null)
            {
                return Task.FromResult(true);
            }

            var adapterDnsAddresses = adapter.GetIPProperties().DnsAddresses;
            _logger.LogInformation("Parsing DNS addresses");

            var desiredDnsAddresses = new System.Collections.Generic.List<IPAddress>(dnsAddressesToSet.Length);

            foreach (var dnsAddress in dnsAddressesToSet)
            {
                if (!IPAddress.TryParse(dnsAddress.Trim(), out var parsedDnsAddress))
                {
                    _logger.LogInformation("Can't parse '{DnsToParse}'", dnsAddress);
                    return Task.FromResult(true);
                }

                desiredDnsAddresses.Add(parsedDnsAddress);
            }

            var areDnsAddressesAlreadySet = desiredDnsAddresses.All(adapterDnsAddresses.Contains)
                                            && adapterDnsAddresses.Count == dnsAddressesToSet.Length;
            _logger.LogInformation("Correct DNS addresses already set: {AddressesAlreadySet}", areDnsAddressesAlreadySet);

            return Task.FromResult(!areDnsAddressesAlreadySet);
        }

        private static string[] GetDnsAddresses(IniConfig config)
        {
            return Array.ConvertAll(
                config.DNS().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries),
                x => x.Trim());
        }

        private void RaiseEnsConnectionErrorOccurred(object? sender, EnsConnectionError error)
        {
            _logger.LogInformation("Telio VPN connection error reported by ENS: {Error}", error);
            // Published synchronously, unlike the link-state event, which uses PublishAsync.
            _eventFacade.Publish(new EnsConnectionErrorOccurred(error));
        }
    }
}
