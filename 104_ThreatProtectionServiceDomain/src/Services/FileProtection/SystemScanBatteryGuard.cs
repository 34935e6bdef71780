/*
 * Classifies the battery as Normal, Low or Stopping for system scans, publishes each change to the
 * state registry and halts a running scan at Stopping. Apply is the single path. It runs once in
 * the constructor, on each battery event and on threshold config changes. Under a lock it stores
 * and publishes the level only when it differs from the last one. Outside the lock it logs the
 * change and, on reaching Stopping while scanning, stops the scan and announces it without
 * waiting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Power;
using ThreatProtectionService.Core.Models.Power;
using ThreatProtectionService.Infrastructure.Extensions;
using ThreatProtectionService.PrineVan.FileProtection;
using ThreatProtectionService.PrineVan.Exceptions;

namespace ThreatProtectionService.Domain.Services.FileProtection;

public sealed class SystemScanBatteryGuard : ISystemScanBatteryGuard, IDisposable
{
    private readonly IBatteryStateProvider _batteryStateProvider;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ISystemScanStatusTracker _scanStatus;
    private readonly IFileProtectionFeature _fileProtectionFeature;
    private readonly IStateRegistry _stateRegistry;
    private readonly IEventSource _events;
    private readonly ILogger<SystemScanBatteryGuard> _logger;
    private readonly IDisposable _thresholdsOnChangeDispose;
    /// <summary>
    /// The lock guards _level so the Level getter and concurrent Apply calls from events and config
    /// changes see one consistent value.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// This starts at the enum's default. If the first computed level equals that default, the
    /// constructor call neither publishes nor logs.
    /// </summary>
    private SystemScanBatteryLevel _level;

    public SystemScanBatteryGuard(
        IBatteryStateProvider batteryStateProvider,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ISystemScanStatusTracker scanStatus,
        IFileProtectionFeature fileProtectionFeature,
        IStateRegistry stateRegistry,
        IEventSource events,
        ILogger<SystemScanBatteryGuard> logger)
    {
        _batteryStateProvider = batteryStateProvider;
        _featureConfig = featureConfig;
        _scanStatus = scanStatus;
        _fileProtectionFeature = fileProtectionFeature;
        _stateRegistry = stateRegistry;
        _events = events;
        _logger = logger;

        _batteryStateProvider.BatteryStateChanged += OnBatteryStateChanged;
        _thresholdsOnChangeDispose = _featureConfig.OnChange(
            config =>
                (config.SystemScanBatteryWarningThreshold, config.SystemScanBatteryStoppingThreshold),
            _ => Apply(_batteryStateProvider.GetBatteryState()));

        // This first evaluation makes Level reflect the battery before any change event arrives.
        Apply(_batteryStateProvider.GetBatteryState());
    }

    public SystemScanBatteryLevel Level
    {
        get
        {
            lock (_lock)
            {
                return _level;
            }
        }
    }

    public void Dispose()
    {
        _batteryStateProvider.BatteryStateChanged -= OnBatteryStateChanged;
        _thresholdsOnChangeDispose.Dispose();
    }

    private static SystemScanBatteryLevel ToLevel(BatteryState battery, ThreatProtectionFeatureConfig config)
    {
        // Any state other than Discharging, or a missing percentage, counts as Normal however low
        // the charge is.
        if (battery.ChargingState != BatteryChargingState.Discharging || battery.Percentage is not { } percentage)
        {
            return SystemScanBatteryLevel.Normal;
        }

        // Stopping is tested first, so it wins when both thresholds are met. For example, with
        // stopping at 10 and warning at 20: 10% gives Stopping, 15% gives Low and 25% gives
        // Normal.
        if (percentage <= config.SystemScanBatteryStoppingThreshold)
        {
            return SystemScanBatteryLevel.Stopping;
        }

        if (percentage <= config.SystemScanBatteryWarningThreshold)
        {
            return SystemScanBatteryLevel.Low;
        }

        return SystemScanBatteryLevel.Normal;
    }

    private void OnBatteryStateChanged(object? sender, BatteryState battery)
    {
        Apply(battery);
    }

    private void Apply(BatteryState battery)
    {
        try
        {
            // The config is read per call, so new thresholds apply to the very next evaluation.
            var level = ToLevel(battery, _featureConfig.CurrentValue);
            lock (_lock)
            {
                if (level == _level)
                {
                    return;
                }

                _level = level;
                // Publishing inside the lock keeps registry updates in the same order as the level
                // changes.
                Publish(level);
            }

            _logger.LogInformation(
                "System scan battery level changed to {Level}, battery state: {BatteryState}",
                level,
                battery);

            // A scan is stopped only when the level changes to Stopping; repeated events at
            // Stopping return early above.
            if (level == SystemScanBatteryLevel.Stopping &&
                _scanStatus.State == SystemScanState.Scanning)
            {
                StopScan();
            }
        }
        catch (Exception ex)
        {
            // Every failure is logged here rather than thrown, so nothing escapes to the battery
            // event raiser or the constructor.
            _logger.LogErrorReport(ex, "Failed to apply the battery state to the system scan");
        }
    }

    private void StopScan()
    {
        _logger.LogInformation("Stopping the system scan, the battery reached the stopping threshold");
        _fileProtectionFeature.StopSystemScan();
        // Announce is started but not awaited, so StopScan returns at once; its own try/catch logs
        // failures because no caller observes the task.
        Announce();

        async Task Announce()
        {
            try
            {
                await _events
                    .Publish(new SystemScanStoppedForLowBattery(), PrineVanUnknownException.FromPipeError, CancellationToken.None)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to announce the system scan stopped for low battery");
            }
        }
    }

    private void Publish(SystemScanBatteryLevel level)
    {
        try
        {
            // The level is stored as its enum name under a fixed key.
            _stateRegistry.Set(
                "tp.FileProtection.SystemScanBattery",
                level.ToString(),
                true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to publish the system scan battery level {Level}", level);
        }
    }
}
