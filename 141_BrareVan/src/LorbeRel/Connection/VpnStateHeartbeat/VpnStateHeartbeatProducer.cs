/*
 * Records the VPN state as heartbeat rows when the VPN status changes and on a periodic timer, and
 * publishes an event after each periodic record. The constructor subscribes to status changes and
 * config changes, so change-driven records may be stored before OnAfterStartup runs;
 * OnAfterStartup creates and starts the periodic task and prunes old rows. Every handler rechecks
 * VpnStateHeartbeatEnabled from the current config, so disabling the feature stops recording
 * without unsubscribing.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Exceptions;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat;

/// <summary>
/// Logs a heartbeat record each time the VPN state changes or the periodic task initiated VPN status check occurs.
/// </summary>
internal sealed class VpnStateHeartbeatProducer : IDisposable, IAfterStartup
{
    private readonly IVpnStateHeartbeatRepository _heartbeatRepository;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IEventSource _eventSource;
    /// <summary>
    /// Age limit used when pruning at startup; rows older than 30 days are deleted.
    /// </summary>
    private readonly TimeSpan _heartbeatLifespan = TimeSpan.FromDays(30);
    /// <summary>
    /// Null until OnAfterStartup finds the feature enabled; every use goes through the
    /// null-conditional operator.
    /// </summary>
    private IPeriodicTask? _heartbeatPeriodicTask;

    public VpnStateHeartbeatProducer(
        IVpnStateHeartbeatRepository heartbeatRepository,
        IVpnConnectionManager vpnConnectionManager,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IPeriodicTaskFactory periodicTaskFactory,
        IEventSource eventSource)
    {
        _heartbeatRepository = heartbeatRepository;
        _vpnConnectionManager = vpnConnectionManager;
        _featureConfig = featureConfig;
        _periodicTaskFactory = periodicTaskFactory;
        _eventSource = eventSource;

        _vpnConnectionManager.StatusChanged += OnVpnStatusChanged;
        _featureConfig.OnChange(OnFeatureConfigChanged);
    }

    public Task OnAfterStartup()
    {
        // The interval is read once here; a later change of the interval setting does not rebuild
        // the task.
        var heartbeatInterval = TimeSpan.FromSeconds(_featureConfig.CurrentValue.VpnStateHeartbeatIntervalSeconds);

        if (!_featureConfig.CurrentValue.VpnStateHeartbeatEnabled)
        {
            return Task.CompletedTask;
        }

        _heartbeatPeriodicTask = _periodicTaskFactory.Create(heartbeatInterval);
        StartHeartbeatPeriodicTask();
        // Pruning runs only at startup and only when the feature is enabled.
        _heartbeatRepository.DeleteOlderThan(_heartbeatLifespan);
        return Task.CompletedTask;
    }

    private void OnVpnStatusChanged(object? sender, VpnStatusChangedEventArgs args)
    {
        if (_featureConfig.CurrentValue.VpnStateHeartbeatEnabled)
        {
            _heartbeatRepository.AddHeartbeatToHistory(args.Status.State.Map());
        }
    }

    private void OnFeatureConfigChanged(ConnectionFeatureConfig config)
    {
        if (!_featureConfig.CurrentValue.VpnStateHeartbeatEnabled)
        {
            _heartbeatPeriodicTask?.Stop();
            return;
        }

        // Also true when the task does not exist yet, but in that case StartHeartbeatPeriodicTask
        // does nothing.
        if (_heartbeatPeriodicTask?.IsRunning != true)
        {
            StartHeartbeatPeriodicTask();
        }
    }

    private void StartHeartbeatPeriodicTask()
    {
        _heartbeatPeriodicTask?.Start(PeriodicHeartbeatAdd, true);
    }

    private Task PeriodicHeartbeatAdd(CancellationToken ct)
    {
        if (_featureConfig.CurrentValue.VpnStateHeartbeatEnabled)
        {
            _heartbeatRepository.AddHeartbeatToHistory(_vpnConnectionManager.VpnStatus.State.Map());
            // The row is inserted before the event is published; pipe failures are mapped through
            // FromPipeError.
            _eventSource.Publish(new PeriodicVpnStateHeartbeatEvent(), VpnStateHeartbeatEventException.FromPipeError, ct).ConfigureAwait(false);
        }
            
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Stops the periodic task and detaches the status handler so no further rows are recorded from
    /// events.
    /// </summary>
    public void Dispose()
    {
        _vpnConnectionManager.StatusChanged -= OnVpnStatusChanged;
        _heartbeatPeriodicTask?.Stop();
    }
}
