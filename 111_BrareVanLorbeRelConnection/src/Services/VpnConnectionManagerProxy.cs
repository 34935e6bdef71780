/*
 * Bridges client calls and VPN engine events: Connect turns a ConnectionRequest into a
 * VpnConnection for the underlying connection manager, and Disconnect and GetCurrentConnection
 * pass through to it. Status and error events from that manager drive the leak guard, adapter
 * rebind, split tunneling, DNS leak protection, TCP killer and meshnet handlers, then notify the
 * first pipe callback client. State shared across these paths is a stopwatch for established
 * connection time, a flag marking an active leak fix and an async lock that serializes status
 * handling. Network interface changes and Telio link state notifications are forwarded in the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller;
using LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind;
using LorbeRel.Shared;
using TelioLinkStateChanged = BrareVan.LorbeRel.Vpn.Contracts.Notifications.TelioLinkStateChanged;
using VpnState = BrareVan.LorbeRel.Connection.Common.VPN.VpnState;

namespace BrareVan.LorbeRel.Connection.Services
{
    /// <summary>
    /// The single Handle method at the end serves the MediatR INotificationHandler contract for
    /// TelioLinkStateChanged, and the class also registers itself for connection manager, settings
    /// and interface repository events in its constructor.
    /// </summary>
    internal class VpnConnectionManagerProxy :
        IServe<IVpnConnectionManagerGrpcV2>,
        IVpnConnectionManagerGrpcV2,
        IEventHandler<TelioLinkStateChanged>,
        INotificationHandler<TelioLinkStateChanged>,
        IDisposable
    {
        /// <summary>
        /// Measures how long the current connection has been established: restarted on Connected,
        /// read and reset on Disconnected, read and stopped on Error, and stopped by Disconnect;
        /// its Elapsed value feeds GetCurrentConnection and error notifications.
        /// </summary>
        private readonly Stopwatch _establishedConnectionStopwatch;
        private readonly ILeakGuard _leakGuard;
        private readonly ILogger<VpnConnectionManagerProxy> _logger;
        private readonly IVpnConfigProvider _vpnConfigProvider;
        private readonly ISettingsManager _settings;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IInternetKillSwitchSettingsManager _internetKillSwitchManager;
        private readonly IMeshnetLeakGuardService _meshnetLeakGuardService;
        private readonly IEventFacade _eventFacade;
        private readonly IPipeCaller<IVpnServiceCallbackGrpcV2> _vpnServiceCallback;
        private readonly ITcpConnectionKillerFacadeManager _tcpConnectionKillerFacadeManager;
        private readonly ISplitTunnelingServiceManager _splitTunnelingServiceManager;
        private readonly IDnsLeakProtectionManager _dnsLeakProtectionManager;
        private readonly IVpnAdapterRebindManager _vpnAdapterRebindManager;
        /// <summary>
        /// Held for the whole of status-change handling so transitions are processed one at a time
        /// in arrival order; the error and network interface paths do not take it.
        /// </summary>
        private readonly global::BrareVan.LorbeRel.Common.Concurrency.AsyncLock _asyncLock = new global::BrareVan.LorbeRel.Common.Concurrency.AsyncLock();
        private readonly IEventSource _events;
        private readonly ILorbeRelServiceFeatureConfig _serviceFeatureConfig;
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;
        /// <summary>
        /// True only while FixLeaks runs in HandleCallback; error notifications raised meanwhile
        /// copy its current value.
        /// </summary>
        private bool _leakFixInProgress;

        public VpnConnectionManagerProxy(
            IVpnConnectionManager vpnConnectionManager,
            IVpnConfigProvider vpnConfigProvider,
            ILeakGuard leakGuard,
            ISettingsManager settings,
            IPipeDiscovery pipeDiscovery,
            IInternetKillSwitchSettingsManager internetKillSwitchManager,
            IMeshnetLeakGuardService meshnetLeakGuardService,
            IEventFacade eventFacade,
            ITcpConnectionKillerFacadeManager tcpConnectionKillerFacadeManager,
            ISplitTunnelingServiceManager splitTunnelingServiceManager,
            IDnsLeakProtectionManager dnsLeakProtectionManager,
            IVpnAdapterRebindManager vpnAdapterRebindManager,
            INetworkInterfaceRepository networkInterfaceRepository,
            INetworkAdapterInformationService networkAdapterInformationService,
            IEventSource events,
            ILorbeRelServiceFeatureConfig serviceFeatureConfig,
            ILogger<VpnConnectionManagerProxy> logger)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _vpnConfigProvider = vpnConfigProvider;
            _leakGuard = leakGuard;
            _settings = settings;
            // The manager raises these events on its own schedule; they are routed through async
            // void wrappers that catch and log every exception.
            _vpnConnectionManager.StatusChanged += CallbackStatusChanged;
            _vpnConnectionManager.ErrorOccurred += CallbackErrorOccurred;
            _settings.AllowIncomingConnectionChanged += CallbackAllowIncomingConnectionChanged;
            _establishedConnectionStopwatch = new Stopwatch();
            _internetKillSwitchManager = internetKillSwitchManager;
            _meshnetLeakGuardService = meshnetLeakGuardService;
            _eventFacade = eventFacade;
            _tcpConnectionKillerFacadeManager = tcpConnectionKillerFacadeManager;
            _splitTunnelingServiceManager = splitTunnelingServiceManager;
            _dnsLeakProtectionManager = dnsLeakProtectionManager;
            _vpnAdapterRebindManager = vpnAdapterRebindManager;
            _events = events;
            _serviceFeatureConfig = serviceFeatureConfig;
            _logger = logger;
            _networkAdapterInformationService = networkAdapterInformationService;
            _networkInterfaceRepository = networkInterfaceRepository;
            // The caller is resolved once; every InvokeFirst call below targets the first client
            // that discovery yields at that moment.
            _vpnServiceCallback = pipeDiscovery.GetCaller<IVpnServiceCallbackGrpcV2>();

            _networkInterfaceRepository.NetworkInterfacesChanged += OnNetworkInterfacesChanged;
        }

        /// <summary>
        /// Returns true once the manager's Connect completes and false only when a
        /// LorbeRelCoreException is caught after the client is told of the error; progress events
        /// are published fire-and-forget with SafeIgnore so a failed publish cannot fail the
        /// connect.
        /// </summary>
        public async Task<bool> Connect(ConnectionRequest connection)
        {
            _logger.LogInformationForReport("Connect called in VpnConnectionManagerProxy");

            Guard.NotNull(connection, nameof(connection));

            // Marks the end of request binding: the step span runs from BindRequest to
            // MapConnection, stamped in UTC.
            _events.Publish(new ConnectionFlowProgressed
            {
                ConnectionId = connection.ConnectionId,
                Step = ConnectionStep.MapConnection,
                StartStep = ConnectionStep.BindRequest,
                EndTimestamp = DateTime.UtcNow,
            }, CancellationToken.None).SafeIgnore();

            // Only LorbeRelCoreException is turned into a client error and a false result; other
            // exceptions, such as a malformed ServerIp failing IPAddress.Parse, propagate to the
            // caller.
            try
            {
                // The config is looked up by the protocol's description string, the same key
                // GetVpnConfig uses later, so the leak guard receives a config of the same kind as
                // the one built here.
                var vpnConfig = _vpnConfigProvider.Get(connection.VpnProtocol.GetDescription());
                var configString = await vpnConfig.Build(connection);

                _events.Publish(new VpnConfigCreated
                {
                    AdapterName = vpnConfig.AdapterName,
                    VpnTechnology = vpnConfig.VpnTechnology,
                    VpnProtocol = connection.VpnProtocol,
                }, CancellationToken.None).SafeIgnore();

                _events.Publish(new ConnectionFlowProgressed
                {
                    ConnectionId = connection.ConnectionId,
                    Step = ConnectionStep.ConnectProvider,
                    StartStep = ConnectionStep.MapConnection,
                    EndTimestamp = DateTime.UtcNow,
                }, CancellationToken.None).SafeIgnore();

                // Tag carries the original request, and later code casts Tag back to
                // ConnectionRequest (status handling, DNS leak protection, GetVpnConfig,
                // GetCurrentConnection). AdapterName falls back to the description when blank,
                // e.g. AdapterName "  " with description "X" yields "X".
                await _vpnConnectionManager.Connect(new VpnConnection(
                    connection.ConnectionId,
                    configString,
                    connection.UserName,
                    connection.Password,
                    connection.VpnProtocol.GetDescription(),
                    System.Net.IPAddress.Parse(connection.ServerIp))
                {
                    Tag = connection,
                    AdapterName = string.IsNullOrWhiteSpace(vpnConfig.AdapterName)
                        ? vpnConfig.AdapterDescription : vpnConfig.AdapterName,
                    DnsHosts = connection.DnsHosts,
                    WhitelistedDnsAddresses = connection.WhitelistedDnsHosts.ParseIpAddresses(),
                    ExitNodeConnection = connection.ExitNode,
                    UsePostQuantumEncryption = _settings.IsPostQuantumCryptographyEnabled(),
                    ForceLocalAccessThroughExitNode = connection.ForceLocalAccessThroughExitNode,
                });
            }
            catch (LorbeRelCoreException ex)
            {
                _logger.LogErrorForReport(ex, "Failed connect to VPN ");

                // Reported as a generic error in state Error with zero connected time and empty
                // extra fields.
                var errorArgs = new ConnectionErrorOccurred(
                    new VpnError(VpnErrorType.GenericError, ex.Message),
                    connection,
                    global::LorbeRel.Core.Models.Vpn.VpnState.Error,
                    TimeSpan.Zero,
                    null,
                    string.Empty,
                    string.Empty);

                // The client notification is awaited before false is returned, so the caller sees
                // the result only after the error has been delivered.
                await _vpnServiceCallback.InvokeFirst(
                    client => client.OnConnectionErrorOccurred(errorArgs),
                    CancellationToken.None);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stopping rather than resetting keeps Elapsed until a Disconnected status resets it in
        /// SetConnectionTimerState; the result is always true, and exceptions from the manager
        /// propagate.
        /// </summary>
        public async Task<bool> Disconnect()
        {
            _establishedConnectionStopwatch.Stop();

            await _vpnConnectionManager.Disconnect();
            return true;
        }

        /// <summary>
        /// Builds the response from the manager's current status; the request is null when no
        /// connection is held or when Tag is not a ConnectionRequest.
        /// </summary>
        public Task<ConnectionStatusResponse> GetCurrentConnection()
        {
            return Task.FromResult(new ConnectionStatusResponse(
                    _vpnConnectionManager.VpnStatus.HasConnectionValue
                        ? _vpnConnectionManager.VpnStatus.Connection.Tag as ConnectionRequest
                        : null,
                    _vpnConnectionManager.VpnStatus.State.Map(),
                    _vpnConnectionManager.VpnStatus.IsReconnecting,
                    _establishedConnectionStopwatch.Elapsed));
        }

        /// <summary>
        /// Exceptions escaping an async void method cannot be observed by the caller and would be
        /// rethrown on the thread pool, so everything is caught and logged here.
        /// </summary>
        private async void CallbackStatusChanged(object o, VpnStatusChangedEventArgs e)
        {
            try
            {
                await CallbackStatusChanged(e);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error has occurred while handling StatusChanged event");
            }
        }

        /// <summary>
        /// Order matters: adapter rebind, split tunneling and DNS leak protection are applied
        /// first, then HandleCallback fixes leaks and notifies the client, and only after that are
        /// the TCP killer and meshnet guard updated, all under the lock.
        /// </summary>
        private async Task CallbackStatusChanged(VpnStatusChangedEventArgs e)
        {
            using var _ = await _asyncLock.LockAsync();

            // Assumes every status event carries a connection whose Tag is a ConnectionRequest, as
            // set in Connect.
            var vpnProtocol = ((ConnectionRequest)e.Status.Connection.Tag).VpnProtocol;
            _eventFacade.PublishAsync(new OnNetworkStateChanged(e.Status.State, vpnProtocol)).SafeIgnore();

            await ApplyVpnAdapterRebind(e.Status);
            ApplySplitTunneling(e.Status);
            await ApplyDnsLeakProtection(e.Status);
            await HandleCallback(e);
            _tcpConnectionKillerFacadeManager.HandleTcpKiller(e.Status.State);
            _meshnetLeakGuardService.MeshnetLeakGuardVpnStateHandler(e.Status.State);
        }

        private async void CallbackErrorOccurred(object o, VpnErrorOccurredEventArgs e)
        {
            try
            {
                await CallbackErrorOccurred(e);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error has occurred while handling ErrorOccurred event");
            }
        }

        /// <summary>
        /// Runs without the lock; each handler is driven with a fresh Disconnected status that has
        /// no connection, and the client is notified on the thread pool and awaited. Elapsed is
        /// read without stopping the stopwatch.
        /// </summary>
        private async Task CallbackErrorOccurred(VpnErrorOccurredEventArgs e)
        {
            var notification = e.Map(_establishedConnectionStopwatch.Elapsed);
            notification.LeakFixInProgress = _leakFixInProgress;
            notification.InnerError = e.ManagerError.InnerError;

            _logger.LogInformationForReport("Calling back VpnErrorOccurred");

            await ApplyVpnAdapterRebind(new VpnStatus(VpnState.Disconnected));
            ApplySplitTunneling(new VpnStatus(VpnState.Disconnected));
            await ApplyDnsLeakProtection(new VpnStatus(VpnState.Disconnected));
            await Task.Run(async () => await _vpnServiceCallback.InvokeFirst(
                client => client.OnConnectionErrorOccurred(notification),
                CancellationToken.None));
        }

        /// <summary>
        /// States outside the Disconnected..Error range skip leak fixing, timer updates and client
        /// notification entirely.
        /// </summary>
        private async Task HandleCallback(VpnStatusChangedEventArgs e)
        {
            if (!IsStateSupported(e.Status.State))
            {
                return;
            }

            _leakFixInProgress = true;
            await _leakGuard.FixLeaks(e.Status, GetVpnConfig(e.Status.Connection));
            _leakFixInProgress = false;

            _logger.LogInformationForReport("Calling back VpnStatusChanged with vpn state: {vpnState}", e.Status.State);

            // Map receives the elapsed time from SetConnectionTimerState, e.g. Connected gives
            // zero after a restart, while Disconnected after 90 seconds connected gives 90 seconds
            // and resets the stopwatch.
            var notification = e.Map(SetConnectionTimerState(e.Status.State));

            // Not awaited, unlike the error path, so status handling and the lock release do not
            // wait for the client.
            _vpnServiceCallback.InvokeFirst(client
                => client.OnConnectionStateChanged(notification), CancellationToken.None).SafeIgnore();
        }

        private void ApplySplitTunneling(VpnStatus status)
        {
            _splitTunnelingServiceManager.HandleVpnStatus(status);
        }

        private async Task ApplyDnsLeakProtection(VpnStatus status)
        {
            // Disconnected statuses skip the protocol checks because the error path passes a
            // status without a connection; any other state requires Connection.Tag to be a
            // ConnectionRequest.
            if (status.State != VpnState.Disconnected)
            {
                var connectionInfo = (ConnectionRequest)status.Connection.Tag;
                var protocol = connectionInfo.VpnProtocol;

                if (protocol == VpnProtocol.ObfuscatedTcp || protocol == VpnProtocol.ObfuscatedUdp)
                {
                    var fixIfObfuscated =
                        await _serviceFeatureConfig
                            .IsDnsLeakProtectionEnabledForObfuscatedConnections();

                    if (fixIfObfuscated == false)
                    {
                        return;
                    }
                }

                // UDP over the DCO adapter is recognised by comparing adapter names, and is gated
                // by its own feature flag.
                if (connectionInfo.VpnProtocol == VpnProtocol.Udp
                    && status.Connection.AdapterName == Consts.DcoAdapterName)
                {
                    var fixIfDco = await _serviceFeatureConfig.IsDnsLeakProtectionEnabledForUdpDcoConnections();

                    if (fixIfDco == false)
                    {
                        return;
                    }
                }
            }

            // Reached for every Disconnected status and for other states unless a feature flag
            // returned false.
            await _dnsLeakProtectionManager.HandleVpnStatus(status);
        }

        private async Task ApplyVpnAdapterRebind(VpnStatus status)
        {
            await _vpnAdapterRebindManager.HandleVpnStatus(status);
        }

        private IVpnConfig GetVpnConfig(VpnConnection connection)
        {
            var connectionValue = (ConnectionRequest)connection.Tag;

            return _vpnConfigProvider.Get(connectionValue.VpnProtocol.GetDescription());
        }

        /// <summary>
        /// Returns the time to report and updates the stopwatch; states other than these three
        /// return zero and leave it untouched. E.g. Error after 5 minutes returns 5 minutes and
        /// stops it, and a later Disconnected returns the same 5 minutes and resets it.
        /// </summary>
        private TimeSpan SetConnectionTimerState(VpnState state)
        {
            var elapsedTime = TimeSpan.Zero;

            switch (state)
            {
                case VpnState.Disconnected:
                    {
                        elapsedTime = _establishedConnectionStopwatch.Elapsed;
                        _establishedConnectionStopwatch.Reset();
                        break;
                    }

                case VpnState.Connected:
                    {
                        _establishedConnectionStopwatch.Restart();
                        break;
                    }

                case VpnState.Error:
                    {
                        elapsedTime = _establishedConnectionStopwatch.Elapsed;
                        _establishedConnectionStopwatch.Stop();
                        break;
                    }
            }

            return elapsedTime;
        }

        /// <summary>
        /// Depends on the numeric order of VpnState: every value from Disconnected to Error
        /// inclusive counts, so reordering the enum changes which states reach the client.
        /// </summary>
        private static bool IsStateSupported(VpnState state) => state
            is >= VpnState.Disconnected
            and <= VpnState.Error;

        /// <summary>
        /// Acts only while connected: leak protection is reapplied without waiting for it, and the
        /// kill switch is reapplied with current settings when enabled.
        /// </summary>
        private void CallbackAllowIncomingConnectionChanged(object? sender, EventArgs args)
        {
            if (_vpnConnectionManager.VpnStatus.State != VpnState.Connected)
            {
                return;
            }

            _leakGuard.ReapplyLeakProtection().SafeIgnore();

            var internetKillSwitchSettings = _settings.GetInternetKillSwitchSettings();
            if (internetKillSwitchSettings.IsEnabled)
            {
                _internetKillSwitchManager.SetInternetKillSwitch(internetKillSwitchSettings);
            }
        }

        /// <summary>
        /// Async void event handler, so any exception is caught and logged for report rather than
        /// propagated.
        /// </summary>
        private async void OnNetworkInterfacesChanged(
            IReadOnlyCollection<System.Net.NetworkInformation.NetworkInterface> networkInterfaces)
        {
            try
            {
                _logger.LogDebug("Network interfaces information changed.");
                // Proceeds only when both the VPN and main adapters report an IPv4 address;
                // otherwise only a warning is logged.
                if (!TryGetAdapterInformation(out var vpnNetworkInterface, out var mainNetworkInterface))
                {
                    _logger.LogWarning(
                        "Unable to acquire main adapter and/or VPN adapter IP address information on network " +
                        "adapters change event.");
                    return;
                }

                await HandleNetworkAddressChanged(vpnNetworkInterface!, mainNetworkInterface!);
            }
            catch (Exception ex)
            {
                _logger.LogErrorForReport(ex, "Error while handling NetworkInterfacesChanged event");
            }
        }

        /// <summary>
        /// Both outputs are set to null unless both adapters have an IPv4 address, which backs the
        /// null-forgiving use by the caller when true is returned.
        /// </summary>
        private bool TryGetAdapterInformation(
            out NetworkAdapterInformation? vpnNetworkInterface,
            out NetworkAdapterInformation? mainNetworkInterface)
        {
            vpnNetworkInterface = _networkAdapterInformationService.GetActiveVpnNetworkAdapterInformation();
            mainNetworkInterface = _networkAdapterInformationService.GetMainNetworkAdapterInformation();
            if (mainNetworkInterface?.Ipv4Address == null || vpnNetworkInterface?.Ipv4Address == null)
            {
                vpnNetworkInterface = null;
                mainNetworkInterface = null;
                return false;
            }

            return true;
        }

        private async Task HandleNetworkAddressChanged(
            NetworkAdapterInformation vpnNetworkInterface,
            NetworkAdapterInformation mainNetworkInterface)
        {
            _logger.LogDebug(
                "Network adapters changed.\r\n" +
                "VPN adapter: {vpnAdapterName} ({vpnAdapterIp})\r\n" +
                "Main adapter: {mainAdapterName} ({mainAdapterIp})",
                vpnNetworkInterface.Name,
                vpnNetworkInterface.Ipv4Address,
                mainNetworkInterface.Name,
                mainNetworkInterface.Ipv4Address);
            // The rebind manager is awaited before split tunneling sees the new addresses.
            await _vpnAdapterRebindManager.HandleInterfaceAddressChanged(vpnNetworkInterface);
            _splitTunnelingServiceManager.HandleInterfaceAddressChanged(vpnNetworkInterface, mainNetworkInterface);
        }

        /// <summary>
        /// Awaits delivery to the first client and passes CancellationToken.None rather than the
        /// supplied token.
        /// </summary>
        public Task Handle(TelioLinkStateChanged notification, CancellationToken cancellationToken)
        {
            _logger.LogInformationForReport("Calling back TelioLinkStateChanged");

            return _vpnServiceCallback.InvokeFirst(
                client => client.OnTelioLinkStateChanged(new(
                    notification.PreviousState,
                    notification.NewState)),
                CancellationToken.None);
        }

        public void Dispose()
        {
            // Removes the network interface subscription added in the constructor.
            _networkInterfaceRepository.NetworkInterfacesChanged -= OnNetworkInterfacesChanged;
        }
    }
}
