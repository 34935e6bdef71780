/*
 * Routes VPN connect and disconnect requests to one of several managers registered under a
 * connection-type string, and relays their status, analytics and error events to its own
 * subscribers. Connect and Disconnect run under one async lock. Connect cancels the running
 * connection, resets the old manager when the type changes, then stores the chosen manager's
 * connect task on the connection keeper. The current type string picks the manager, a pinned
 * instance keeps one CalroRio implementation per session, and a handover connection lets status
 * events from the old connection be rebuilt with a true flag while a new one takes over.
 */
using LorbeRel.Core.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Service.Contracts.Interfaces.Route;
using LorbeRel.Service.Contracts.Models.Settings;
using VpnStatus = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnStatus;

namespace BrareVan.LorbeRel.LegacyConnection.Services
{
    internal class VpnConnectionManager : Contracts.Interfaces.IVpnConnectionManager, IDisposable
    {
        private readonly ILogger<VpnConnectionManager> _log;
        private readonly ConnectionKeeper _connectionKeeper;
        private readonly DisconnectedVpnManager _defaultDisconnectedVpnManager;
        private readonly ITimeToConnectReporter _timeToConnectReporter;
        private readonly IRouteConfigurationSelfHealer _routeConfigurationSelfHealer;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
        private readonly IEventSource _events;
        /// <summary>
        /// Serializes Connect, Disconnect and DeinitializeAdapters so the shared fields below are
        /// never changed by two of them at once.
        /// </summary>
        private readonly AsyncLock _lock = new();

        /// <summary>
        /// Null or empty, or a type with no legacy registration, makes CurrentVpnManager fall back
        /// to the disconnected manager.
        /// </summary>
        private string? _currentVpnConnectionType;
        /// <summary>
        /// Set to the incoming connection while the old one is cancelled; status events from any
        /// other connection are rebuilt by HandleConnectionHandover until it is cleared.
        /// </summary>
        private VpnConnection? _handoverConnection;

        private readonly Dictionary<string, IVpnManager> _registeredVpnManagers = new();
        private readonly Dictionary<string, IVpnManager> _registeredModernVpnManagers = new();

        /// <summary>
        /// Only assigned for CalroRio connections; null means the next lookup selects from the
        /// feature flag again.
        /// </summary>
        private IVpnManager? _activeVpnManager;

        public VpnConnectionManager(
            ILogger<VpnConnectionManager> log,
            IEventSource events,
            ITimeToConnectReporter timeToConnectReporter,
            DisconnectedVpnManager disconnectedVpnManager,
            ConnectionKeeper connectionKeeper,
            IRouteConfigurationSelfHealer routeConfigurationSelfHealer,
            IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
        {
            _log = log;
            _connectionKeeper = connectionKeeper;
            _defaultDisconnectedVpnManager = disconnectedVpnManager;
            _timeToConnectReporter = timeToConnectReporter;
            _routeConfigurationSelfHealer = routeConfigurationSelfHealer;
            _connectionFeatureConfig = connectionFeatureConfig;
            _events = events;
        }

        public void RegisterVpnConnectionManager(string managerType, IVpnManager vpnManager)
        {
            // Dictionary.Add throws on a duplicate type before any handler is attached, so a
            // failed registration leaves no subscription behind.
            _registeredVpnManagers.Add(managerType, vpnManager);
            vpnManager.StatusChanged += VpnManagerStatusChanged;
            vpnManager.AnalyticsEventRaised += HandleAnalyticsEvent;
            vpnManager.ErrorOccurred += HandleErrorEvent;
        }

        public void RegisterModernVpnConnectionManager(string managerType, IVpnManager modernVpnManager)
        {
            _registeredModernVpnManagers.Add(managerType, modernVpnManager);
            modernVpnManager.StatusChanged += VpnManagerStatusChanged;
            modernVpnManager.AnalyticsEventRaised += HandleAnalyticsEvent;
            modernVpnManager.ErrorOccurred += HandleErrorEvent;
        }

        private void HandleAnalyticsEvent(object? sender, VpnAnalyticsEventArgs e)
        {
            // Non-step analytics pass straight through; connection steps are converted into
            // flow-progress events below and are not forwarded.
            if (e.AnalyticsType != LiberationVpnAnalyticsEventType.ConnectionStep)
            {
                AnalyticsEventRaised?.Invoke(sender, e);
                return;
            }

            var connectionStep = e.Value.GetEnumValueByDescription<ConnectionStep, AnalyticsDescriptionAttribute>();
            // A value that yields ConnectionStep.None is dropped without logging.
            if (connectionStep == ConnectionStep.None)
            {
                return;
            }

            if (!e.CapturedStatus.HasConnectionValue)
            {
                _log.LogWarning(
                    "Connection step has no captured connection state, will be ignored. ConnectionStep: {ConnectionStep}, Captured status: {VpnState}, CurrentVpnManager: {CurrentVpnManager}",
                    connectionStep,
                    e.CapturedStatus,
                    CurrentVpnManager.GetType().Name);
                return;
            }

            // The publish task is not awaited; it is passed to SafeIgnore with the logger, so the
            // event handler returns at once.
            _events.Publish(new ConnectionFlowProgressed
            {
                ConnectionId = e.CapturedStatus.Connection.Id,
                Step = connectionStep,
                UsePreviousStepOrInitTime = true,
                EndTimestamp = DateTime.UtcNow
            }, CancellationToken.None).SafeIgnore(_log);
        }

        public async Task DeinitializeAdapters()
        {
            using var _ = await _lock.LockAsync();
            // Managers are reset and deinitialized one after another; an exception from either
            // call ends the loop and the remaining managers are left untouched.
            foreach (var manager in _registeredVpnManagers)
            {
                var managerName = manager.Value.GetType().Name;
                _log.LogInformation("Resetting {Manager}", managerName);
                await manager.Value.Reset();
                _log.LogInformation("Deinitializing {Manager}", managerName);
                await manager.Value.DeInitialize();
                _log.LogInformation("Deinitialization completed for {manager}", managerName);
            }
        }

        public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
        public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;
        public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

        public IVpnManager CurrentVpnManager
        {
            get
            {
                // CalroRio must also be in the legacy dictionary to get past this check, even when
                // the modern implementation is the one returned.
                if (string.IsNullOrEmpty(_currentVpnConnectionType) || !_registeredVpnManagers.TryGetValue(_currentVpnConnectionType, out var vpnManager))
                {
                    return _defaultDisconnectedVpnManager;
                }

                // CalroRio is resolved separately because it can have both a legacy and a
                // modern implementation; the choice is made in GetCalroRioVpnManager.
                return _currentVpnConnectionType == VpnTechnology.CalroRio.GetDescription()
                    ? GetCalroRioVpnManager()
                    : vpnManager;
            }
        }

        private IVpnManager GetCalroRioVpnManager()
        {
            // Once a CalroRio connection has started, the same instance keeps serving it, so a
            // change to the feature flag mid-session does not switch managers under a live tunnel.
            if (_activeVpnManager is not null)
            {
                return _activeVpnManager;
            }

            return SelectCalroRioVpnManager();
        }

        /// <summary>
        /// Takes the modern manager only when the flag is on and one is registered for this
        /// type; otherwise the legacy one. The legacy lookup throws if CalroRio was
        /// registered only as modern.
        /// </summary>
        private IVpnManager SelectCalroRioVpnManager()
        {
            return _connectionFeatureConfig.CurrentValue.IsModernCalroRioProviderEnabled && _registeredModernVpnManagers.TryGetValue(_currentVpnConnectionType!, out var modernVpnManager)
                ? modernVpnManager
                : _registeredVpnManagers[_currentVpnConnectionType!];
        }

        /// <summary>
        /// Reads the status of whichever manager the getter resolves right now, so it reports the
        /// disconnected manager's status between sessions.
        /// </summary>
        public VpnStatus VpnStatus => CurrentVpnManager.Status;

        public async Task Connect(VpnConnection connection)
        {
            _log.LogInformation("Connect called on {ConnectionVpnType}", connection.ConnectionVpnType);
            ArgumentNullException.ThrowIfNull(connection);

            using var _ = await _lock.LockAsync();
            _timeToConnectReporter.Mark(connection.Id, TimeToConnectCheckpoint.EnterVpnConnectionManager);

            // Passing the new connection sets it as the handover target before the keeper cancels,
            // so status events raised by the old connection during cancellation are already
            // rebuilt.
            await CancelCurrentConnection(connection).ConfigureAwait(false);
            // Taken after the previous connection is cancelled, and handed to the new manager's
            // Connect below.
            var connectionKeeperCancellationToken = _connectionKeeper.GetCancellationToken();
            // Must run before _currentVpnConnectionType is overwritten, because Cleanup compares
            // the previous type with the incoming one and resets the previous manager.
            await Cleanup(connection.ConnectionVpnType).ConfigureAwait(false);

            _events.Publish(new ConnectionFlowProgressed
            {
                ConnectionId = connection.Id,
                Step = ConnectionStep.WaterfallFinished,
                StartStep = ConnectionStep.OvpnPrepared,
                EndTimestamp = DateTime.UtcNow,
            }, CancellationToken.None).SafeIgnore(_log);

            _timeToConnectReporter.Mark(connection.Id, TimeToConnectCheckpoint.ExitVpnConnectionManager);
            try
            {
                _currentVpnConnectionType = connection.ConnectionVpnType;
                _timeToConnectReporter.Mark(connection.Id, TimeToConnectCheckpoint.CurrentVpnManagerInitialized);
                if (_currentVpnConnectionType == VpnTechnology.CalroRio.GetDescription())
                {
                    // Pins the CalroRio implementation picked now so later lookups and Cleanup
                    // can spot a flag change on the next connect.
                    _activeVpnManager = CurrentVpnManager;
                }
                // Only exceptions thrown while this call starts are caught below; the returned
                // task is stored on the keeper without awaiting, so later failures surface through
                // that task.
                _connectionKeeper.ConnectionTask = CurrentVpnManager.Connect(connection, connectionKeeperCancellationToken);
            }
            catch (Exception ex) when (IsImplementationException(ex))
            {
                // Clearing the type makes CurrentVpnManager return the disconnected manager;
                // exceptions not matched by the filter propagate with the new type still set.
                _currentVpnConnectionType = string.Empty;
                throw new VpnException("Failed to connect to VPN process", ex);
            }

            _log.LogInformation("Connection Adapter used {ConnectionVpnType}",
                connection.ConnectionVpnType);
        }

        private async Task Cleanup(string connectionVpnType)
        {
            // A different technology than the previous one: reset the old manager and drop the
            // pinned CalroRio instance. This also covers a first connect, where the
            // disconnected manager is reset.
            if (_currentVpnConnectionType != connectionVpnType)
            {
                _log.LogDebug("Switching connection managers");
                await CurrentVpnManager.Reset().ConfigureAwait(false);
                _activeVpnManager = null;
                return;
            }

            // Same technology: only CalroRio with a pinned instance needs checking; other
            // same-type reconnects reuse the manager without a reset.
            if (_currentVpnConnectionType != VpnTechnology.CalroRio.GetDescription() || _activeVpnManager is null)
            {
                return;
            }

            // Example: the previous session pinned the legacy CalroRio manager and the flag has
            // since been enabled with a modern one registered; selection now returns the modern
            // one, so the legacy instance is reset and the pin cleared for Connect to re-pin.
            var calroRioVpnManager = SelectCalroRioVpnManager();
            if (_activeVpnManager != calroRioVpnManager)
            {
                await _activeVpnManager.Reset().ConfigureAwait(false);
                _activeVpnManager = null;
            }
        }

        public async Task Disconnect()
        {
            _log.LogInformation("Disconnect called on {CurrentVpnConnectionType}", _currentVpnConnectionType);
            try
            {
                using (await _lock.LockAsync())
                {
                    _log.LogInformation("Cancelling current connection");
                    // With no argument the handover target is cleared, so no later status is
                    // rebuilt as part of a handover.
                    await CancelCurrentConnection();

                    _log.LogInformation("Resetting");
                    // Resets the manager for the type still stored; the type is cleared only
                    // afterwards, which is why the next log line prints null.
                    await CurrentVpnManager.Reset();

                    _currentVpnConnectionType = null;
                    _log.LogInformation("Disconnected {CurrentVpnConnectionType}", _currentVpnConnectionType);
                }
            }
            catch (Exception exception) when (IsImplementationException(exception))
            {
                // Only the listed low-level exception types are wrapped; anything else, including
                // a failure taking the lock, propagates unchanged.
                throw new VpnException("Failed to disconnect from VPN.", exception);
            }
        }

        private async Task CancelCurrentConnection(VpnConnection? incomingConnection = null)
        {
            // Waits at most five seconds for the route self-healer to stop before the connection
            // is cancelled.
            await _routeConfigurationSelfHealer.TryStop(TimeSpan.FromSeconds(5), true).ConfigureAwait(false);

            // Assigned before awaiting the keeper so events raised during cancellation see the new
            // value.
            _handoverConnection = incomingConnection;
            await _connectionKeeper.CancelCurrentConnection();
        }

        private void HandleErrorEvent(object? sender, VpnErrorOccurredEventArgs e)
        {
            ErrorOccurred?.Invoke(sender, e);
        }

        private void VpnManagerStatusChanged(object? sender, VpnStatusChangedEventArgs e)
        {
            MarkTimeToConnectFromState(e.Status);

            // Handover rewriting runs after the time-to-connect mark, so checkpoints use the
            // manager's original status.
            var status = HandleConnectionHandover(e.Status);

            _log.LogInformation("Connection status changed. Sender: {Name}, state: {NewStatusState}, is reconnecting: {NewStatusIsReconnecting}",
                sender?.GetType().Name, status.State, status.IsReconnecting);

            // A new event args object is raised carrying the possibly rebuilt status and the
            // sender's provider version.
            StatusChanged?.Invoke(sender, new VpnStatusChangedEventArgs(status, e.VPNProviderVersion));
        }

        private VpnStatus HandleConnectionHandover(VpnStatus status)
        {
            // No handover in progress, or the event comes from the incoming connection itself: the
            // status is passed on unchanged.
            if (_handoverConnection is null || status.Connection == _handoverConnection)
            {
                return status;
            }

            VpnStatus? newStatus = null;
            switch (status.State)
            {
                case VpnState.Connected:
                    // The connected status is rebuilt with the handover connection as an extra
                    // argument, then that event's connection becomes the handover target, so its
                    // later events pass through unchanged.
                    newStatus = new VpnStatus(status.State, true, status.Connection, _handoverConnection, status.AssignedIpInformation);
                    _handoverConnection = status.Connection;
                    break;
                case VpnState.Disconnected:
                    // Handover ends; this event is still rebuilt with a true flag by the fallback
                    // below.
                    _handoverConnection = null;
                    break;
            }

            // States other than Connected, such as Connecting or Authentication, take this
            // fallback and keep their connection and assigned IP information.
            return newStatus ?? new VpnStatus(status.State, true, status.Connection, status.AssignedIpInformation);
        }

        private static bool IsImplementationException(Exception ex)
        {
            // Connect and Disconnect wrap only these types in VpnException; any other exception
            // keeps its own type.
            return ex is System.Net.Sockets.SocketException
                or Win32Exception
                or IOException
                or AggregateException;
        }

        private void MarkTimeToConnectFromState(VpnStatus status)
        {
            var checkpoint = status.State switch
            {
                VpnState.Authentication => TimeToConnectCheckpoint.AdapterStatusAuthentication,
                VpnState.AssignedIp => TimeToConnectCheckpoint.AdapterStatusAssignedIp,
                VpnState.AssignedPrivateIp => TimeToConnectCheckpoint.AdapterStatusAssignedPrivateIp,
                VpnState.Connecting => TimeToConnectCheckpoint.AdapterStatusConnecting,
                VpnState.Connected => TimeToConnectCheckpoint.AdapterStatusConnected,
                VpnState.Disconnected => TimeToConnectCheckpoint.AdapterStatusDisconnected,
                _ => TimeToConnectCheckpoint.NotSet
            };

            // States without a checkpoint mapping, and statuses without a connection, are skipped
            // because a mark needs a connection id.
            if (checkpoint == TimeToConnectCheckpoint.NotSet)
            {
                return;
            }

            if (!status.HasConnectionValue)
            {
                return;
            }

            _timeToConnectReporter.Mark(status.Connection.Id, checkpoint);
        }

        public void Dispose()
        {
            // Detaches handlers from both registries so managers outliving this instance no longer
            // call into it; the dictionaries themselves are not cleared.
            UnSubscribeFromManagerEvents(_registeredVpnManagers.Values);
            UnSubscribeFromManagerEvents(_registeredModernVpnManagers.Values);
        }

        private void UnSubscribeFromManagerEvents(IEnumerable<IVpnManager> vpnManagers)
        {
            foreach (var manager in vpnManagers)
            {
                manager.StatusChanged -= VpnManagerStatusChanged;
                manager.AnalyticsEventRaised -= HandleAnalyticsEvent;
                manager.ErrorOccurred -= HandleErrorEvent;
            }
        }
    }
}
