/*
 * Connects the pipe-facing VPN connection contract to the in-process VPN connection manager and to
 * the protection services that must follow its state. Connect turns a request into a
 * protocol-specific config, reports progress and time-to-connect checkpoints, and hands a
 * VpnConnection to the manager; failures reach the client through the pipe callback. Status
 * changes raised by the manager are processed one at a time under an async lock, driving adapter
 * rebind, split tunneling, DNS leak protection, leak fixing, the client callback, the TCP killer
 * and the meshnet leak guard in a fixed order. Errors tear protections down by feeding them a
 * Disconnected status, while adapter and incoming-connection setting changes re-run the affected
 * services. A stopwatch shared by the status, error and query paths measures how long the current
 * connection has been established.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.Liberation.OS.Devices.Interfaces;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller;
using LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind;
using BrareVan.UI.Localization.Extensions;
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.LegacyConnection.Services;

/// <summary>
/// Besides serving the connection contract, it receives TelioLinkStateChanged and
/// EnsConnectionErrorOccurred notifications and relays both to the callback client.
/// </summary>
internal class VpnConnectionManagerProxy : IVpnConnectionManagerGrpcV2, IServe<IVpnConnectionManagerGrpcV2>, IServeAny, IEventHandler<BrareVan.LorbeRel.Vpn.Contracts.Notifications.TelioLinkStateChanged>, IEventHandler<EnsConnectionErrorOccurred>, System.IDisposable
{
    private readonly global::LorbeRel.Service.Contracts.Interfaces.Security.ILeakGuard _leakGuard;
    private readonly ILogger<VpnConnectionManagerProxy> _logger;
    private readonly BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnConfigProvider _vpnConfigProvider;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.Settings.ISettingsManager _settings;
    private readonly BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnConnectionManager _vpnConnectionManager;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch.IInternetKillSwitchSettingsManager _internetKillSwitchManager;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.Security.IMeshnetLeakGuardService _meshnetLeakGuardService;
    private readonly IEventFacade _eventFacade;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller.ITcpConnectionKillerFacadeManager _tcpConnectionKillerFacadeManager;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.SplitTunneling.ISplitTunnelingServiceManager _splitTunnelingServiceManager;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection.IDnsLeakProtectionManager _dnsLeakProtectionManager;
    private readonly global::LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind.IVpnAdapterRebindManager _vpnAdapterRebindManager;

    /// <summary>
    /// Measures established connection time. SetConnectionTimerState starts it on Connected, stops
    /// it on Connecting and resets it on Disconnected. GetCurrentConnection and the error path read
    /// it.
    /// </summary>
    private readonly System.Diagnostics.Stopwatch _establishedConnectionStopwatch = new System.Diagnostics.Stopwatch();
    private readonly BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.INetworkAdapterInformationService _networkAdapterInformationService;
    private readonly BrareVan.Liberation.OS.Devices.Interfaces.INetworkInterfaceRepository _networkInterfaceRepository;
    /// <summary>
    /// Obtained once in the constructor. Every client notification in this class goes through
    /// InvokeFirst on this caller.
    /// </summary>
    private readonly BrareVan.Communication.Pipes.Discovery.IPipeCaller<BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnServiceCallbackGrpcV2> _vpnServiceCallback;
    private readonly BrareVan.Communication.Pipes.PubSub.IEventSource _events;

    /// <summary>
    /// Serializes CallbackStatusChanged so the protection steps of two status events cannot
    /// interleave. Each event waits until the previous one has finished all of its awaits.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();
    private readonly BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting.ITimeToConnectReporter _timeToConnectReporter;
    /// <summary>
    /// True only while HandleCallback awaits FixLeaks. CallbackErrorOccurred copies it into the
    /// error notification, so the client can tell that an error arrived during leak fixing.
    /// </summary>
    private bool _leakFixInProgress = false;

    public VpnConnectionManagerProxy(
        BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnConnectionManager vpnConnectionManager,
        BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnConfigProvider vpnConfigProvider,
        global::LorbeRel.Service.Contracts.Interfaces.Security.ILeakGuard leakGuard,
        global::LorbeRel.Service.Contracts.Interfaces.Settings.ISettingsManager settings,
        BrareVan.Communication.Pipes.Discovery.IPipeDiscovery pipeDiscovery,
        global::LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch.IInternetKillSwitchSettingsManager internetKillSwitchManager,
        global::LorbeRel.Service.Contracts.Interfaces.Security.IMeshnetLeakGuardService meshnetLeakGuardService,
        BrareVan.Communication.InProcess.IEventFacade eventFacade,
        global::LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller.ITcpConnectionKillerFacadeManager tcpConnectionKillerFacadeManager,
        global::LorbeRel.Service.Contracts.Interfaces.SplitTunneling.ISplitTunnelingServiceManager splitTunnelingServiceManager,
        global::LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection.IDnsLeakProtectionManager dnsLeakProtectionManager,
        global::LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind.IVpnAdapterRebindManager vpnAdapterRebindManager,
        BrareVan.Liberation.OS.Devices.Interfaces.INetworkInterfaceRepository networkInterfaceRepository,
        BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.INetworkAdapterInformationService networkAdapterInformationService,
        BrareVan.Communication.Pipes.PubSub.IEventSource events,
        BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting.ITimeToConnectReporter timeToConnectReporter,
        ILogger<VpnConnectionManagerProxy> logger)
    {
        _timeToConnectReporter = timeToConnectReporter;
        _vpnConnectionManager = vpnConnectionManager;
        _vpnConfigProvider = vpnConfigProvider;
        _leakGuard = leakGuard;
        _settings = settings;
        _internetKillSwitchManager = internetKillSwitchManager;
        _meshnetLeakGuardService = meshnetLeakGuardService;
        _eventFacade = eventFacade;
        _tcpConnectionKillerFacadeManager = tcpConnectionKillerFacadeManager;
        _splitTunnelingServiceManager = splitTunnelingServiceManager;
        _dnsLeakProtectionManager = dnsLeakProtectionManager;
        _vpnAdapterRebindManager = vpnAdapterRebindManager;
        _events = events;
        _logger = logger;
        _networkAdapterInformationService = networkAdapterInformationService;
        _networkInterfaceRepository = networkInterfaceRepository;

        _vpnServiceCallback = pipeDiscovery.GetCaller<BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces.IVpnServiceCallbackGrpcV2>();

        // Handlers are attached last, after every field they read has been assigned, because an
        // event could be raised as soon as a handler is attached.
        _vpnConnectionManager.StatusChanged += CallbackStatusChanged;
        _vpnConnectionManager.ErrorOccurred += CallbackErrorOccurred;
        _settings.AllowIncomingConnectionChanged += CallbackAllowIncomingConnectionChanged;
        _networkInterfaceRepository.NetworkInterfacesChanged += OnNetworkInterfacesChanged;
    }

    public async System.Threading.Tasks.Task<bool> Connect(BrareVan.LorbeRel.LegacyConnection.Contracts.Requests.ConnectionRequest connection)
    {
        _logger?.LogInformation("Connect called in VpnConnectionManagerProxy {ConnectionVpnProtocol}", connection.VpnProtocol);
        ArgumentNullException.ThrowIfNull(connection);

        // Marks reception first so the time-to-connect measurement for this ConnectionId also
        // covers config building and the manager call.
        _timeToConnectReporter.Mark(connection.ConnectionId, TimeToConnectCheckpoint.VpnConnectionRequestReceived);

        // The publish task is not awaited. SafeIgnore is given the logger to handle its outcome,
        // so Connect continues whatever the publish does.
        _events.Publish(new ConnectionFlowProgressed
        {
            ConnectionId = connection.ConnectionId,
            Step = ConnectionStep.SendingCredentialsAndConfigFile,
            StartStep = ConnectionStep.SendingConfigurationParameters, // Status before - SendingConfigurationParameters
            EndTimestamp = DateTime.UtcNow
        }, CancellationToken.None).SafeIgnore(_logger);

        // Only LorbeRelCoreException is turned into an error callback and a false result. Any
        // other exception propagates to the caller.
        try
        {
            _logger.LogInformation("Try to connecting to VPN");

            _timeToConnectReporter.Mark(connection.ConnectionId, TimeToConnectCheckpoint.VpnConfigCreationStarted);

            // The protocol's description string selects the config implementation. GetVpnConfig
            // repeats the same lookup from the stored request when leaks are fixed, so both paths
            // resolve the same config.
            var vpnConfig = _vpnConfigProvider.Get(connection.VpnProtocol.GetDescription());
            var configFile = await vpnConfig.Build(connection);
            _timeToConnectReporter.Mark(connection.ConnectionId, TimeToConnectCheckpoint.VpnConfigCreated);

            _events.Publish(new VpnConfigCreated
            {
                AdapterName = vpnConfig.AdapterName,
                VpnTechnology = vpnConfig.VpnTechnology,
                VpnProtocol = connection.VpnProtocol
            }, CancellationToken.None).SafeIgnore(_logger);

            _logger.LogInformation("Publishing ConnectionFlowProgressed");
            _events.Publish(new ConnectionFlowProgressed
            {
                ConnectionId = connection.ConnectionId,
                Step = ConnectionStep.ConnectingToVpn,
                StartStep = ConnectionStep.SendingCredentialsAndConfigFile, // Status before - SendingCredentialsAndConfigFile
                EndTimestamp = DateTime.UtcNow
            }, CancellationToken.None)
            .SafeIgnore(_logger);

            // Tag stores the secret-free copy of the request, which status handling later casts
            // back to ConnectionRequest. AdapterName falls back to AdapterDescription when the
            // name is blank. IPAddress.Parse throws a FormatException for a ServerIp such as a
            // host name. That exception is not a LorbeRelCoreException, so it escapes the catch
            // below. Connect returns true once the manager's Connect completes; later states
            // arrive through CallbackStatusChanged.
            await _vpnConnectionManager.Connect(new VpnConnection(
                    connection.ConnectionId,
                    configFile,
                    connection.UserName,
                    connection.Password,
                    connection.VpnProtocol.GetDescription(),
                    IPAddress.Parse(connection.ServerIp))
            {
                Tag = ContractMapper.MapWithoutSecrets(connection),
                AdapterName = string.IsNullOrWhiteSpace(vpnConfig.AdapterName)
                    ? vpnConfig.AdapterDescription
                    : vpnConfig.AdapterName,
                DnsHosts = connection.DnsHosts,
                WhitelistedDnsAddresses = connection.WhitelistedDnsHosts.ParseIpAddresses(),
                ExitNodeConnection = connection.ExitNode,
                UsePostQuantumEncryption = connection.UsePostQuantumEncryption,
                ForceLocalAccessThroughExitNode = connection.ForceLocalAccessThroughExitNode
            });
        }
        catch (LorbeRelCoreException x)
        {
            _logger.LogError(x, "Failed connect to VPN");

            // Reports Disconnected with zero elapsed time, because this call established no
            // connection.
            var errorArgs = new ConnectionErrorOccurred(
                new VpnError(Contracts.Enums.VpnErrorType.VpnManagerError, x.Message),
                ContractMapper.MapWithoutSecrets(connection),
                global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected,
                TimeSpan.Zero);

            // The callback is awaited, so false is returned only after the client has been
            // invoked. An exception from the callback itself propagates instead.
            await _vpnServiceCallback.InvokeFirst(
                client => client.OnConnectionErrorOccurred(errorArgs),
                CancellationToken.None);

            return false;
        }

        return true;
    }

    public async System.Threading.Tasks.Task<bool> Disconnect()
    {
        // Returns true whenever the manager's Disconnect completes, and the manager's exceptions
        // reach the caller. Protections are torn down by the status events that follow.
        await _vpnConnectionManager.Disconnect();
        return true;
    }

    public Task<ConnectionStatusResponse> GetCurrentConnection()
    {
        // Builds a snapshot synchronously and wraps it in a completed task. The request is null
        // when there is no connection value, or when the Tag is not a ConnectionRequest. The
        // elapsed value is the live stopwatch reading: it grows while Connected, freezes after
        // Connecting and is zero after Disconnected.
        return Task.FromResult(
            new ConnectionStatusResponse(
                _vpnConnectionManager.VpnStatus.HasConnectionValue
                    ? _vpnConnectionManager.VpnStatus.Connection.Tag as ConnectionRequest
                    : null,
                ContractMapper.Map(_vpnConnectionManager.VpnStatus.State),
                _vpnConnectionManager.VpnStatus.IsReconnecting,
                _establishedConnectionStopwatch.Elapsed
            )
        );
    }

    /// <summary>
    /// The event signature forces async void. The try/catch stops exceptions from escaping onto the
    /// raising thread, where nothing could observe them and they could end the process.
    /// </summary>
    private async void CallbackStatusChanged(object _, VpnStatusChangedEventArgs e)
    {
        try
        {
            await CallbackStatusChanged(e);
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Error has occurred while handling StatusChanged event");
        }
    }

    private async Task CallbackStatusChanged(VpnStatusChangedEventArgs e)
    {
        // The lock is held for the whole method, so every step below, awaited ones included,
        // completes before the next status event starts.
        using var logToken = await _asyncLock.LockAsync(CancellationToken.None);
        // Expects a connection whose Tag is the ConnectionRequest stored by Connect. Otherwise
        // this line throws, the wrapper logs the exception, and none of the steps below run.
        var request = (ConnectionRequest)e.Status.Connection.Tag;
        var protocol = request.VpnProtocol;

        _eventFacade
            .PublishAsync(new OnNetworkStateChanged(e.Status.State, protocol), CancellationToken.None)
            .SafeIgnore(_logger);

        // A checkpoint is marked only when the status is in its measuredOn state. A Connected
        // status marks the connected, rebind, split-tunneling, callback-sent, TCP-killer and
        // completion checkpoints. A Connecting status marks the DNS-leak and meshnet checkpoints,
        // plus the leak-guard ones inside HandleCallback.
        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.VpnConnectionStateConnected, VpnState.Connected);

        // Rebind, split tunneling and DNS leak protection all run before HandleCallback, so the
        // client hears of a state only after these services have handled it.
        await ApplyVpnAdapterRebind(e.Status);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.VpnAdapterRebindCompleted, VpnState.Connected);
        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.SplitTunnelingApplyStarted, VpnState.Connected);

        ApplySplitTunneling(e.Status);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.SplitTunnelingApplyCompleted, VpnState.Connected);
        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.DnsLeakApplyStarted, VpnState.Connecting);

        await ApplyDnsLeakProtection(e.Status);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.DnsLeakApplyCompleted, VpnState.Connecting);

        // Fixes leaks and notifies the client. The TCP killer and meshnet leak guard run only
        // after this returns.
        await HandleCallback(e);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.VpnStatusChangedCallbackSent, VpnState.Connected);

        // Apply Kill TCP
        _ = System.Net.IPAddress.TryParse(request.ServerIp, out var hostIp);
        // The TryParse result is discarded. For an unparsable ServerIp, hostIp is null and that
        // null is passed to the TCP killer.
        _tcpConnectionKillerFacadeManager.HandleTcpKiller(e.Status.State, hostIp);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.TcpKillerApplyCompleted, VpnState.Connected);
        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.MeshnetLeakGuardApplyStarted, VpnState.Connecting);

        _meshnetLeakGuardService.MeshnetLeakGuardVpnStateHandler(e.Status.State);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.MeshnetLeakGuardApplyCompleted, VpnState.Connecting);
        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.VpnStatusChangedProcessingCompleted, VpnState.Connected);
    }

    private async void CallbackErrorOccurred(object _, VpnErrorOccurredEventArgs e)
    {
        try
        {
            await CallbackErrorOccurred(e);
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Error has occurred while handling ErrorOccurred event");
        }
    }

    private async Task CallbackErrorOccurred(VpnErrorOccurredEventArgs e)
    {
        // Elapsed is read before any stopwatch change, so the notification carries how long the
        // connection had been up when the error arrived. This path never resets the stopwatch.
        var notification =
            ContractMapper.Map(e, _establishedConnectionStopwatch.Elapsed);

        notification.LeakFixInProgress = _leakFixInProgress;
        notification.InnerError = e.ManagerError.InnerError;

        _logger.LogInformation("Calling back VpnErrorOccurred");

        // Synthetic Disconnected statuses tear down rebind, split tunneling and DNS leak
        // protection, in the order status handling applies them, before the client is told. They
        // carry no connection, so no checkpoint is marked for them.
        await ApplyVpnAdapterRebind(new VpnStatus(BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState.Disconnected));
        ApplySplitTunneling(new VpnStatus(BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState.Disconnected));
        await ApplyDnsLeakProtection(new VpnStatus(BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState.Disconnected));

        // The callback runs on a thread-pool task and is awaited. A failure there reaches the
        // async void wrapper and is logged.
        await Task.Run(async () =>
            {
                await _vpnServiceCallback.InvokeFirst(
                    client => client.OnConnectionErrorOccurred(notification),
                    CancellationToken.None);
            });
    }

    private async Task HandleCallback(VpnStatusChangedEventArgs e)
    {
        // Any other state skips leak fixing, the stopwatch update and the client notification.
        if (!IsStateSupported(e.Status.State))
        {
            return;
        }

        _leakFixInProgress = true;

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.LeakGuardStarted, VpnState.Connecting);

        // GetVpnConfig re-resolves the config from the request in Tag, so the leak guard works
        // with the same protocol config Connect built.
        await _leakGuard.FixLeaks(e.Status, GetVpnConfig(e.Status.Connection), e.VPNProviderVersion);

        MarkTimeToConnect(e.Status, TimeToConnectCheckpoint.LeakGuardCompleted, VpnState.Connecting);

        _leakFixInProgress = false;

        _logger.LogInformation("Calling back VpnStatusChanged with vpn state: {VpnState}", e.Status.State);

        // SetConnectionTimerState updates the stopwatch and also returns the elapsed value carried
        // in the notification.
        var notification = ContractMapper.Map(
            e, SetConnectionTimerState(e.Status.State), DateTimeOffset.UtcNow);

        // Not awaited, so the TCP killer and meshnet steps do not wait for the client. SafeIgnore
        // handles the task's outcome.
        _vpnServiceCallback
            .InvokeFirst(client => client.OnConnectionStateChanged(notification), CancellationToken.None).SafeIgnore(_logger);
    }

    private IVpnConfig GetVpnConfig(VpnConnection connection)
    {
        return _vpnConfigProvider.Get(((ConnectionRequest)connection.Tag).VpnProtocol.GetDescription());
    }

    private void MarkTimeToConnect(VpnStatus status, TimeToConnectCheckpoint checkpoint, VpnState measuredOn)
    {
        // Returns without marking unless the status is in the expected state and carries a
        // ConnectionRequest tag. Statuses without a connection therefore never mark a checkpoint.
        if (status.State != measuredOn ||
            status.HasConnectionValue == false ||
            status.Connection.Tag is not ConnectionRequest request)
        {
            return;
        }

        _timeToConnectReporter.Mark(request.ConnectionId, checkpoint);
    }

    private void ApplySplitTunneling(VpnStatus status)
    {
        _splitTunnelingServiceManager.HandleVpnStatus(status);
    }

    private async Task ApplyDnsLeakProtection(VpnStatus status)
    {
        await _dnsLeakProtectionManager.HandleVpnStatus(status);
    }

    private async Task ApplyVpnAdapterRebind(VpnStatus status)
    {
        await _vpnAdapterRebindManager.HandleVpnStatus(status);
    }

    private TimeSpan SetConnectionTimerState(VpnState state)
    {
        // Example: Connected at 0 s starts the stopwatch and returns zero. Connecting at 90 s
        // stops it and returns 90 s. Connected at 100 s resumes it. Disconnected at 120 s returns
        // 110 s and resets it. Disconnecting returns zero and leaves the stopwatch as it is.
        var currentElapsedTimer = TimeSpan.Zero;

        switch (state)
        {
            case VpnState.Disconnected:
                currentElapsedTimer = _establishedConnectionStopwatch.Elapsed;

                _establishedConnectionStopwatch.Reset();
                break;
            case VpnState.Connected:
                _establishedConnectionStopwatch.Start();
                break;
            case VpnState.Connecting:
                currentElapsedTimer = _establishedConnectionStopwatch.Elapsed;

                _establishedConnectionStopwatch.Stop();
                break;
        }

        return currentElapsedTimer;
    }

    private static bool IsStateSupported(VpnState state)
    {
        // HandleCallback uses this filter; any VpnState value outside these four is dropped there.
        return state == VpnState.Connected ||
               state == VpnState.Disconnecting ||
               state == VpnState.Disconnected ||
               state == VpnState.Connecting;
    }

    /// <summary>
    /// An async void event wrapper that logs failures, like the other handlers.
    /// </summary>
    private async void CallbackAllowIncomingConnectionChanged(object _, System.EventArgs __)
    {
        try
        {
            await CallbackAllowIncomingConnectionChanged();
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Error while handling allow incoming connection changed callback event.");
        }
    }

    private async Task CallbackAllowIncomingConnectionChanged()
    {
        // Acts only while Connected. In any other state the change is dropped, and nothing is
        // deferred for later.
        if (_vpnConnectionManager.VpnStatus.State !=
            BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState.Connected)
        {
            return;
        }

        // Leak protection is reapplied first. The kill switch is set again only when enabled,
        // using settings read at that moment.
        await _leakGuard.ReapplyLeakProtection().ConfigureAwait(false);

        if (_settings.GetInternetKillSwitchSettings().IsEnabled)
        {
            await _internetKillSwitchManager.SetInternetKillSwitch(_settings.GetInternetKillSwitchSettings())
                .ConfigureAwait(false);
        }
    }
    /// <summary>
    /// The supplied interface collection is not read. Current adapter data is queried from the
    /// information service instead.
    /// </summary>
    private async void OnNetworkInterfacesChanged(IReadOnlyCollection<NetworkInterface> networkInterfaces)
    {
        try
        {
            _logger?.LogDebug("Network interfaces information changed.");

            if (TryGetAdapterInformation(out var vpnNetworkInterface, out var mainNetworkInterface) == false)
            {
                _logger?.LogWarning("Unable to acquire main adapter and/or VPN adapter IP address information on network adapters change event.");
                return;
            }

            // The null-forgiving operators hold because TryGetAdapterInformation returned true,
            // which requires both adapters to be present.
            await HandleNetworkAddressChanged(vpnNetworkInterface!, mainNetworkInterface!);
        }
        catch (Exception exception)
        {
            _logger?.LogError(exception, "Error while handling NetworkInterfacesChanged event");
        }
    }

    private bool TryGetAdapterInformation(out NetworkAdapterInformation? vpnNetworkInterface, out NetworkAdapterInformation? mainNetworkInterface)
    {
        vpnNetworkInterface = _networkAdapterInformationService.GetActiveVpnNetworkAdapterInformation();
        mainNetworkInterface = _networkAdapterInformationService.GetMainNetworkAdapterInformation();

        // Succeeds only when both adapters are found and both have an IPv4 address. On failure
        // both outputs are set to null, so neither is used alone.
        if (mainNetworkInterface?.Ipv4Address == null || vpnNetworkInterface?.Ipv4Address == null)
        {
            vpnNetworkInterface = null;
            mainNetworkInterface = null;
            return false;
        }
        return true;
    }

    private async Task HandleNetworkAddressChanged(NetworkAdapterInformation vpnNetworkInterface, NetworkAdapterInformation mainNetworkInterface)
    {
        _logger?.LogDebug("Network adapters changed.\r\nVPN adapter: {VpnAdapterName} ({VpnAdapterIp})\r\nMain adapter: {MainAdapterName} ({MainAdapterIp})",
            vpnNetworkInterface.Name,
            vpnNetworkInterface.Ipv4Address,
            mainNetworkInterface.Name,
            mainNetworkInterface.Ipv4Address);

        // Rebind is awaited before split tunneling receives the new adapter addresses.
        await _vpnAdapterRebindManager.HandleInterfaceAddressChanged(vpnNetworkInterface);
        _splitTunnelingServiceManager.HandleInterfaceAddressChanged(vpnNetworkInterface, mainNetworkInterface);
    }

    public Task Handle(BrareVan.LorbeRel.Vpn.Contracts.Notifications.TelioLinkStateChanged notification, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling back TelioLinkStateChanged");

        // Converts the notification to the contract type and relays it. The incoming cancellation
        // token is not passed on, and the returned task carries any callback failure.
        return _vpnServiceCallback.InvokeFirst(
            client => client.OnTelioLinkStateChanged(new LorbeRel.LegacyConnection.Contracts.Notifications.TelioLinkStateChanged(notification.PreviousState, notification.NewState)),
            CancellationToken.None
        );
    }

    public Task Handle(EnsConnectionErrorOccurred notification, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling back EnsConnectionErrorOccurred: {Error}", notification.Error);

        // Wraps the same error in a new notification for the client. Any callback failure surfaces
        // through the returned task.
        return _vpnServiceCallback.InvokeFirst(
            client => client.OnEnsConnectionErrorOccurred(new EnsConnectionErrorOccurred(notification.Error)),
            CancellationToken.None
        );
    }

    /// <summary>
    /// Detaches the network interface handler, so adapter changes stop reaching this instance.
    /// </summary>
    public void Dispose() => _networkInterfaceRepository.NetworkInterfacesChanged -= OnNetworkInterfacesChanged;
}
