/*
 * Routes connect and disconnect calls to one of several registered VPN managers, chosen by the
 * connection's type string, and falls back to a disconnected manager when no type is active.
 * Connect, Disconnect and DeinitializeAdapters run one at a time under a shared async lock and
 * cancel any running connection through the connection keeper before acting. Status, error and
 * analytics events from every registered manager are re-raised through this class's own events.
 * While one connection replaces another, statuses from other connections are rewritten as
 * reconnecting, and connection progress is published to the event source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Connection.Common.Utilities;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Extensions;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.Services;

internal class VpnConnectionManager : IVpnConnectionManager
{
    /// <summary>
    /// Serializes Connect, Disconnect and DeinitializeAdapters; the event handlers below run
    /// without it.
    /// </summary>
    private readonly AsyncLock _lock = new();
    /// <summary>
    /// Holds the running connection task and its cancellation token; the current connection is
    /// cancelled before a new token is taken.
    /// </summary>
    private readonly ConnectionKeeper _connectionKeeper;
    /// <summary>
    /// Key into the registered managers; null, empty or an unregistered key makes CurrentVpnManager
    /// return the disconnected manager.
    /// </summary>
    private string? _currentVpnConnectionType;
    /// <summary>
    /// The connection expected to take over; while set, statuses from other connections are
    /// reported as reconnecting.
    /// </summary>
    private VpnConnection? _handoverConnection;
    private readonly ILogger _log;
    private readonly Dictionary<string, IVpnManager> _registeredVpnManagers = new();
    private readonly DisconnectedVpnManager _defaultDisconnectedVpnManager;
    private readonly IEventSource _events;

    public VpnConnectionManager(IEventSource events, ILoggerFactory loggerFactory)
    {
        _connectionKeeper = new ConnectionKeeper(loggerFactory.CreateLogger<ConnectionKeeper>());
        _log = loggerFactory.CreateLogger<VpnConnectionManager>();
        _defaultDisconnectedVpnManager = new DisconnectedVpnManager(loggerFactory.CreateLogger<DisconnectedVpnManager>());
        _events = events;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the same managerType is registered twice, before
    /// any handler is attached.
    /// </summary>
    public void RegisterVpnConnectionManager(string managerType, IVpnManager vpnManager)
    {
        _registeredVpnManagers.Add(managerType, vpnManager);

        vpnManager.StatusChanged += VpnManagerStatusChanged;
        vpnManager.AnalyticsEventRaised += HandleAnalyticsEvent;
        vpnManager.ErrorOccurred += HandleErrorEvent;
    }

    /// <summary>
    /// Non-transition events are forwarded as they are; transition events are turned into a
    /// ConnectionStep via the description attribute and published as flow progress, which needs the
    /// captured connection for its id.
    /// </summary>
    private void HandleAnalyticsEvent(object? sender, VpnAnalyticsEventArgs e)
    {
        if (e.AnalyticsType != LiberationVpnAnalyticsEventType.VpnProviderTransition)
        {
            AnalyticsEventRaised?.Invoke(sender, e);
            return;
        }

        var connectionStep = e.Value.GetEnumValueByDescription<ConnectionStep, AnalyticsDescription>();
        if (connectionStep == ConnectionStep.Unknown)
        {
            // ignore unsupported connection steps
            return;
        }

        if (!e.CapturedStatus.HasConnectionValue)
        {
            _log.LogWarningForReport("Connection step has no captured connection state, will be ignored. " +
                                     "ConnectionStep: {connectionStep}, Captured status: {vpnState}, CurrentVpnManager: {currentVpnManager} ",
                connectionStep,
                e.CapturedStatus,
                CurrentVpnManager.GetType().Name);
            return;
        }
        _events.Publish(
            new ConnectionFlowProgressed
            {
               ConnectionId = e.CapturedStatus.Connection.Id,
               Step = connectionStep,
               UsePreviousStepOrInitTime = true,
               EndTimestamp = DateTime.UtcNow
            }).SafeIgnore();
    }

    /// <summary>
    /// Resets and then deinitializes each registered manager in turn; the active connection type is
    /// left unchanged.
    /// </summary>
    public async Task DeinitializeAdapters()
    {
        using var _ = await _lock.LockAsync();
        foreach (var manager in _registeredVpnManagers)
        {
            await manager.Value.Reset();
            await manager.Value.DeInitialize();
        }
    }

    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

    public IVpnManager CurrentVpnManager
    {
        get
        {
            if (!string.IsNullOrEmpty(_currentVpnConnectionType) &&
                _registeredVpnManagers.ContainsKey(_currentVpnConnectionType))
            {
                return _registeredVpnManagers[_currentVpnConnectionType];
            }

            return _defaultDisconnectedVpnManager;
        }
    }

    public VpnStatus VpnStatus => CurrentVpnManager.Status;

    /// <summary>
    /// Cancels the running connection with the incoming one marked as handover, resets the old
    /// manager if the type changes, publishes progress, then starts the new manager. The manager's
    /// Connect task is stored in the keeper rather than awaited, so this returns once the
    /// connection has been started.
    /// </summary>
    public async Task Connect(VpnConnection connection)
    {
        _log.LogInformation("Connect called on {ConnectionVpnType}", connection.ConnectionVpnType);

        Guard.NotNull(connection, nameof(connection));

        using var _ = await _lock.LockAsync();

        await CancelCurrentConnection(connection);
        var cancellationToken = _connectionKeeper.GetCancellationToken();

        // CurrentVpnManager still resolves the old type here, so the old manager is reset before
        // the type is switched; for example going from type A to B resets A, while staying on A
        // reuses it without a reset.
        if (_currentVpnConnectionType != connection.ConnectionVpnType)
        {
            _log.LogDebug("Switching connection managers");
            await CurrentVpnManager.Reset();
        }

        _events.Publish(new ConnectionFlowProgressed()
        {
            ConnectionId = connection.Id,
            Step = ConnectionStep.Connecting,
            StartStep = ConnectionStep.ServerResolveDnsExcludingIpv6AndLanAddresses,
            EndTimestamp = DateTime.UtcNow
        }).SafeIgnore();

        try
        {
            _currentVpnConnectionType = connection.ConnectionVpnType;
            _connectionKeeper.ConnectionTask = CurrentVpnManager.Connect(connection, cancellationToken);
        }
        catch (Exception ex) when (IsImplementationException(ex))
        {
            // Clearing the type makes CurrentVpnManager fall back to the disconnected manager
            // after a failed start.
            _currentVpnConnectionType = string.Empty;
            throw new VpnException("Failed to connect to VPN process", ex);
        }

        _log.LogInformation("Connection Adapter used {ConnectionVpnType}", connection.ConnectionVpnType);
    }

    public async Task Disconnect()
    {
        _log.LogInformation("Disconnect called on {CurrentVpnConnectionType}", _currentVpnConnectionType);

        // The lock is taken inside the try, so matching exceptions from acquiring it are also
        // wrapped.
        try
        {
            using var _ = await _lock.LockAsync();
            await CancelCurrentConnection();
            await CurrentVpnManager.Reset();
            _currentVpnConnectionType = null;
        }
        catch (Exception ex) when (IsImplementationException(ex))
        {
            throw new VpnException("Failed to disconnect from VPN", ex);
        }
    }

    private async Task CancelCurrentConnection(VpnConnection? incomingConnection = null)
    {
        // Set before cancelling so that status events raised during cancellation are already
        // compared with the incoming connection.
        _handoverConnection = incomingConnection;
        await _connectionKeeper.CancelCurrentConnection();
    }

    private void HandleErrorEvent(object? sender, VpnErrorOccurredEventArgs e)
    {
        ErrorOccurred?.Invoke(sender, e);
    }

    private void VpnManagerStatusChanged(object? sender, VpnStatusChangedEventArgs e)
    {
        var status = HandleConnectionHandover(e.Status);
        _log.LogInformation("Connection status changed. Sender: {Name}, state: {NewStatusState}, is reconnecting: {NewStatusIsReconnecting}",
            sender!.GetType().Name, status.State, status.IsReconnecting);
        // The event is re-created so listeners see the possibly rewritten status.
        StatusChanged?.Invoke(sender, new VpnStatusChangedEventArgs(status, e.VPNProviderVersion));
    }

    /// <summary>
    /// Statuses with no pending handover, or from the handover connection itself (compared with
    /// ==), pass through unchanged. Otherwise a Connecting status makes its connection the new
    /// handover target, a Connected status ends the handover, and any status from a non-matching
    /// connection is returned with isReconnecting set to true.
    /// </summary>
    private VpnStatus HandleConnectionHandover(VpnStatus status)
    {
        if (_handoverConnection is null || status.Connection == _handoverConnection)
        {
            return status;
        }

        switch (status.State)
        {
            case VpnState.Connecting:
                _handoverConnection = status.Connection;
                break;
            case VpnState.Connected:
                _handoverConnection = null;
                break;
        }

        return new VpnStatus(status.State, isReconnecting: true, status.Connection, status.AssignedIpInformation);
    }

    /// <summary>
    /// Only these exception types are wrapped in VpnException by Connect and Disconnect; any other
    /// exception propagates unchanged.
    /// </summary>
    private static bool IsImplementationException(Exception ex) =>
        ex is SocketException || ex is Win32Exception || ex is IOException || ex is AggregateException;
}
