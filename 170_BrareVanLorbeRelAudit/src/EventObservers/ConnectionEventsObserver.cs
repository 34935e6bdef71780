/*
 * Records VPN and Meshnet connection activity for auditing. VPN status changes and system
 * suspend/resume are turned into Active or Inactive audit events, stamped with the UTC time and
 * the session id, and stored through the events repository. Every event is queued first, and the
 * queue is flushed only while audit is enabled, so events seen while it is disabled are kept and
 * written once a configuration refresh finds it enabled. Audit enablement is reread by a one-time
 * delayed task and by a periodic task, both started in OnAfterInit. The handlers and the refresh
 * serialize queue access on one lock, and each stored event triggers a connection time
 * calculation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Audit.Calculation.Connection;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Audit.Common;

namespace BrareVan.LorbeRel.Audit.EventObservers;

/// <summary>
/// The constructor only stores dependencies; nothing is subscribed or scheduled until OnAfterInit
/// runs.
/// </summary>
public class ConnectionEventsObserver : IAfterInit, IDisposable
{
    private readonly ILogger _log;

    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ISystemEventBus _systemEventBus;
    private readonly IAuditEventsRepository _connectionEventsRepository;
    private readonly IConnectionTimeCalculatingService _connectionTimeCalculatingService;
    private readonly IAuditConfiguration _auditConfiguration;
    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;

    /// <summary>
    /// Read once in the constructor and attached to every audit event this instance creates.
    /// </summary>
    private readonly Guid _sessionId;
    /// <summary>
    /// Starts as Resume so VPN changes are recorded before any power event arrives; only the power
    /// mode handler updates it, and that handler is subscribed only while audit is enabled.
    /// </summary>
    private SystemPowerModes _currentSystemState = SystemPowerModes.Resume;

    /// <summary>
    /// Cached result of IsAuditEnabled; set in OnAfterInit and afterwards changed only by
    /// RefreshAuditConfiguration.
    /// </summary>
    private bool _isAuditEnabled;
    /// <summary>
    /// Holds events not yet stored; the shown code fills and drains it only while _lock is held.
    /// </summary>
    private readonly Queue<AuditEvent> _queuedAuditEvents;
    /// <summary>
    /// Serializes the power mode handler, the VPN status handler and the queue flush in
    /// RefreshAuditConfiguration.
    /// </summary>
    private readonly object _lock = new object();
    private IPeriodicTask? _periodicConfigCheck;
    private IPeriodicTask? _onceConfigRefresh;

    public ConnectionEventsObserver(IVpnConnectionManager vpnConnectionManager,
                                    ISystemEventBus systemEventBus,
                                    IAuditEventsRepository connectionEventsRepository,
                                    IConnectionTimeCalculatingService connectionTimeCalculatingService,
                                    IAuditConfiguration auditConfiguration,
                                    ILoggerFactory loggerFactory,
                                    IDateTimeProvider dateTimeProvider,
                                    ISessionIdentityProvider sessionIdentityProvider,
                                    IPeriodicTaskFactory periodicTaskFactory)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _systemEventBus = systemEventBus;
        _connectionEventsRepository = connectionEventsRepository;
        _connectionTimeCalculatingService = connectionTimeCalculatingService;
        _auditConfiguration = auditConfiguration;
        _dateTimeProvider = dateTimeProvider;
        _periodicTaskFactory = periodicTaskFactory;
        _log = loggerFactory.CreateLogger("ConnectionEventsLogger");
        _sessionId = sessionIdentityProvider.GetSessionId();
        _queuedAuditEvents = new Queue<AuditEvent>();
    }

    /// <inheritdoc />
    public Task OnAfterInit()
    {
        _log.LogInformation("Service to read connection events starting.");

        // Stopping any earlier task before replacing it keeps a repeated OnAfterInit from leaving
        // two one-time refresh tasks running.
        _onceConfigRefresh?.Stop();
        _onceConfigRefresh = _periodicTaskFactory.CreateOneTime(Constants.OnceTaskRunDelay);
        _onceConfigRefresh.Start(RefreshOnce, false);

        // Read before the periodic check starts so the first comparison in
        // RefreshAuditConfiguration has a baseline.
        _isAuditEnabled = _auditConfiguration.IsAuditEnabled();

        _periodicConfigCheck?.Stop();
        _periodicConfigCheck = _periodicTaskFactory.Create(_auditConfiguration.GetPeriodForConfigurationRefresh());
        _periodicConfigCheck.Start(RefreshAuditConfiguration, false);

        _log.LogInformation("Audit is {state}.", _isAuditEnabled ? "enabled" : "disabled");

        // Removing before adding keeps a repeated call from attaching the handler twice, which
        // would record each change twice; VPN status is subscribed even with audit disabled so its
        // events are still queued.
        _vpnConnectionManager.StatusChanged -= VpnConnectionManagerOnStatusChanged;
        _vpnConnectionManager.StatusChanged += VpnConnectionManagerOnStatusChanged;

        // Power mode events are only needed while audit is on; RefreshAuditConfiguration
        // subscribes or unsubscribes later when the setting flips.
        if (_isAuditEnabled)
        {
            _log.LogInformation("Subscribing to VPN and power mode state changes");
            _systemEventBus.PowerModeChanged -= SystemEventBusOnPowerModeChanged;
            _systemEventBus.PowerModeChanged += SystemEventBusOnPowerModeChanged;
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _periodicConfigCheck?.Stop();
        _vpnConnectionManager.StatusChanged -= VpnConnectionManagerOnStatusChanged;
        _systemEventBus.PowerModeChanged -= SystemEventBusOnPowerModeChanged;
        _log.LogInformation("Service to read connection events stopped.");
    }

    /// <summary>
    /// Runs on each periodic tick and once through RefreshOnce; it does nothing unless the
    /// configured state differs from the cached one.
    /// </summary>
    private Task RefreshAuditConfiguration(CancellationToken ct = default)
    {
        _log.LogInformation("Refresh audit configuration started.");

        var newAuditState = _auditConfiguration.IsAuditEnabled();

        var enabledStateChanged = newAuditState != _isAuditEnabled;

        if (!enabledStateChanged)
        {
            return Task.CompletedTask;
        }

        _isAuditEnabled = newAuditState;

        if (_isAuditEnabled)
        {
            _log.LogInformation("Audit is enabled from configuration.");
            _systemEventBus.PowerModeChanged -= SystemEventBusOnPowerModeChanged;
            _systemEventBus.PowerModeChanged += SystemEventBusOnPowerModeChanged;

            // Events queued while audit was off are written now, in arrival order. Example: two
            // VPN changes seen while disabled are both stored, each with the timestamp taken when
            // it was queued.
            lock (_lock)
            {
                InsertEventsFromQueue();
            }
        }
        else
        {
            _log.LogInformation("Audit is disabled from configuration.");
            _systemEventBus.PowerModeChanged -= SystemEventBusOnPowerModeChanged;
        }

        return Task.CompletedTask;
    }

    private void SystemEventBusOnPowerModeChanged(object? sender, SystemPowerModes powerMode)
    {
        // Holding the lock across the state update and the insert means a VPN handler waiting on
        // the lock sees the new power state only after the matching artificial event is queued.
        lock (_lock)
        {
            _log.LogDebug("[PowerModeChanged] Entering: {powerMode}", powerMode);

            // Storing Suspend makes HandleVpnConnectionManagerOnStatusChanged ignore VPN changes
            // until Resume arrives.
            _currentSystemState = powerMode;
            InsertArtificialConnectionEvent(powerMode);
        }
    }

    private void VpnConnectionManagerOnStatusChanged(object? sender, VpnStatusChangedEventArgs vpnStatusChangedEventArgs)
    {
        // The handling, including the repository insert, runs on a thread-pool task so raising the
        // manager's event does not wait for it.
        Task.Run(() => HandleVpnConnectionManagerOnStatusChanged(vpnStatusChangedEventArgs)).SafeIgnore();
    }

    private void HandleVpnConnectionManagerOnStatusChanged(VpnStatusChangedEventArgs vpnStatusChangedEventArgs)
    {
        // This check drops every state other than Connected and Disconnected, and any change while
        // suspended, without waiting for the lock; it is repeated inside because the power state
        // may change meanwhile.
        if (vpnStatusChangedEventArgs.Status.State is not (VpnState.Disconnected or VpnState.Connected) ||
            _currentSystemState == SystemPowerModes.Suspend)
        {
            return;
        }

        lock (_lock)
        {
            if (vpnStatusChangedEventArgs.Status.State is not (VpnState.Disconnected or VpnState.Connected) ||
                _currentSystemState == SystemPowerModes.Suspend)
            {
                return;
            }

            // The connection's Tag must hold a ConnectionRequest; any other object makes this cast
            // throw inside the background task.
            var connectionRequest = (ConnectionRequest)vpnStatusChangedEventArgs.Status.Connection.Tag;
            InsertConnectionEvent(connectionRequest, vpnStatusChangedEventArgs.Status.State);

            // ExitNode is logged under the IsMeshnet label because ResolveAuditTarget maps true to
            // the Meshnet target.
            _log.LogDebug("[Connection changed] State: {VpnState} IsMeshnet: {ConnectionRequestExitNode}",
                vpnStatusChangedEventArgs.Status.State, connectionRequest.ExitNode);
        }
    }

    /// <summary>
    /// Synthesizes an event from the current VPN status when a power change starts or ends
    /// connection time without the adapter reporting it.
    /// </summary>
    private void InsertArtificialConnectionEvent(SystemPowerModes powerMode)
    {
        var vpnStatus = _vpnConnectionManager.VpnStatus;

        if (!TryDetermineArtificialConnectionActivityState(powerMode, vpnStatus.State, out var activityState))
        {
            return;
        }

        // ExitNodeConnection picks Meshnet or VPN as the target, and the ServiceProcess source
        // tells these events apart from adapter-reported ones.
        InsertEvent(vpnStatus.Connection.ExitNodeConnection, activityState, EventSource.ServiceProcess);
    }

    private void InsertConnectionEvent(ConnectionRequest connectionRequest, VpnState vpnState)
    {
        if (!TryDetermineConnectionActivityState(vpnState, out var activityState))
        {
            return;
        }

        InsertEvent(connectionRequest.ExitNode, activityState, EventSource.Adapter);
    }

    /// <summary>
    /// Callers hold _lock. The timestamp is taken here at enqueue, so a delayed flush keeps the
    /// original time.
    /// </summary>
    private void InsertEvent(bool isMeshnet, ActivityState activityState, EventSource source)
    {
        var target = ResolveAuditTarget(isMeshnet);
        // Always first add the event to the queue, then it is dequeued by SQL insert. Even if the SQL insert fails
        // it will remain in the queue and subsequent SQL insert will pick it up and try to insert it again.
        _queuedAuditEvents.Enqueue(new AuditEvent(_dateTimeProvider.UtcNow, activityState, target, source, _sessionId));

        // While audit is disabled the event just stays queued, and the calculation service's
        // periodic mode is left untouched.
        if (!_isAuditEnabled)
        {
            return;
        }

        InsertEventsFromQueue();

        ToggleCalculationServicePeriodicCalculation(activityState);
    }

    /// <summary>
    /// Each successful Create also starts a fire-and-forget calculation, so flushing three queued
    /// events requests three calculations.
    /// </summary>
    private void InsertEventsFromQueue()
    {
        while (_queuedAuditEvents.Count != 0)
        {
            // Dequeued only after the insert, so an insert that throws leaves this event and the
            // rest queued for the next flush.
            var queuedAuditEvent = _queuedAuditEvents.Peek();
            _connectionEventsRepository.Create(queuedAuditEvent);
            _queuedAuditEvents.Dequeue();
            _connectionTimeCalculatingService.CalculateAsync().SafeIgnore();
        }
    }

    /// <summary>
    /// Active starts periodic calculation and Inactive stops it; any other value leaves it as is.
    /// </summary>
    private void ToggleCalculationServicePeriodicCalculation(ActivityState activityState)
    {
        switch (activityState)
        {
            case ActivityState.Inactive:
                _connectionTimeCalculatingService.StopPeriodicalCalculation();
                return;
            case ActivityState.Active:
                _connectionTimeCalculatingService.StartPeriodicalCalculation();
                return;
        }
    }

    /// <summary>
    /// Connected maps to Active and Disconnected to Inactive; any other state returns false, with
    /// Inactive only as a placeholder out value.
    /// </summary>
    private bool TryDetermineConnectionActivityState(VpnState vpnState,
        out ActivityState activityState)
    {
        var recordCreated = true;

        switch (vpnState)
        {
            case VpnState.Disconnected:
                activityState = ActivityState.Inactive;
                break;
            case VpnState.Connected:
                activityState = ActivityState.Active;
                break;
            default:
                recordCreated = false;
                activityState = ActivityState.Inactive;
                break;
        }

        return recordCreated;
    }

    /// <summary>
    /// Resume with VPN Connected yields Active, and Suspend with VPN in any state but Disconnected
    /// yields Inactive. Resume without a connection, Suspend while Disconnected and any other power
    /// mode create nothing. Example: suspending while connected records Inactive, and resuming with
    /// the VPN still Connected records Active.
    /// </summary>
    private bool TryDetermineArtificialConnectionActivityState(SystemPowerModes powerMode,
        VpnState vpnState, out ActivityState activityState)
    {
        var recordCreated = true;

        switch (powerMode)
        {
            case SystemPowerModes.Resume:
                if (vpnState == VpnState.Connected)
                {
                    activityState = ActivityState.Active;
                }
                else
                {
                    recordCreated = false;
                    activityState = ActivityState.Inactive;
                }

                break;
            case SystemPowerModes.Suspend:
                switch (vpnState)
                {
                    case VpnState.Disconnected:
                        recordCreated = false;
                        activityState = ActivityState.Inactive;
                        break;
                    default:
                        activityState = ActivityState.Inactive;
                        break;
                }

                break;
            default:
                recordCreated = false;
                activityState = ActivityState.Inactive;
                break;
        }

        return recordCreated;
    }

    /// <summary>
    /// True, as passed from ExitNode or ExitNodeConnection, selects Meshnet; false selects VPN.
    /// </summary>
    private AuditTarget ResolveAuditTarget(bool isExitNode)
    {
        return isExitNode ? AuditTarget.Meshnet : AuditTarget.Vpn;
    }

    /// <summary>
    /// This is a preventive measure to make sure _isAuditEnabled reflects the actual configuration state.
    /// Job defined to run once after a delay to allow service to be completely up and running.
    /// </summary>
    private async Task RefreshOnce(CancellationToken ct)
    {
        _log.LogInformation("Starting prematured refresh on event reader. Internal _isAuditEnabled value {value}", _isAuditEnabled);
        await RefreshAuditConfiguration(ct);
        _log.LogInformation("Refresh executed. Internal _isAuditEnabled value {value}", _isAuditEnabled);
    }
}
