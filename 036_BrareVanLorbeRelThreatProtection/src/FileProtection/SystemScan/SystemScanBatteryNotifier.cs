using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// Warns once when the battery level the TP service publishes drops to Low during a scan, and
/// tells the user when the service stopped the scan for low battery.
/// </summary>
internal sealed class SystemScanBatteryNotifier : IDisposable
{
    private readonly IStateRegistry _stateRegistry;
    private readonly ISystemScanService _systemScanService;
    private readonly IEventTarget _eventTarget;
    private readonly IDispatcher _dispatcher;
    private readonly SystemScanWarningNotifier _notifier;
    private readonly ILogger<SystemScanBatteryNotifier> _logger;
    private readonly IDisposable _statesEventsBag;
    private SystemScanBatteryLevel _lastLevel;

    public SystemScanBatteryNotifier(
        IStateRegistry stateRegistry,
        ISystemScanService systemScanService,
        IEventTarget eventTarget,
        IDispatcher dispatcher,
        SystemScanWarningNotifier notifier,
        ILogger<SystemScanBatteryNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _systemScanService = systemScanService;
        _eventTarget = eventTarget;
        _dispatcher = dispatcher;
        _notifier = notifier;
        _logger = logger;
        _lastLevel = stateRegistry.GetSystemScanBatteryLevel();
        _statesEventsBag = stateRegistry.AutoSubscribe(this);
        _eventTarget.Subscribe<SystemScanStoppedForLowBattery>(OnStoppedForLowBattery);
    }

    public void Dispose()
    {
        _statesEventsBag.Dispose();
        _eventTarget.Unsubscribe<SystemScanStoppedForLowBattery>(OnStoppedForLowBattery);
    }

    [StateEvent(SystemScanBatteryLevelExtensions.BatteryLevelKey)]
    private Task OnBatteryLevelChanged(string key)
    {
        var level = _stateRegistry.GetSystemScanBatteryLevel();
        var previous = _lastLevel;
        _lastLevel = level;

        // Only the step from Normal to Low warns; Stopping is announced by the service's stop event.
        if (level == SystemScanBatteryLevel.Low && previous == SystemScanBatteryLevel.Normal
            && _systemScanService.State == SystemScanState.Scanning)
        {
            Show(SystemScanWarning.LowBatteryWarning, new(
                ThreatProtectionTranslationKeys.ProtectSystemScanLowBatteryWarningToastHeading,
                ThreatProtectionTranslationKeys.ProtectSystemScanLowBatteryWarningToastSubHeading));
        }

        return Task.CompletedTask;
    }

    private Task OnStoppedForLowBattery(SystemScanStoppedForLowBattery _)
    {
        _logger.LogWarning("The TP service stopped the system scan for low battery");
        Show(SystemScanWarning.StoppedForLowBattery, new(
            ThreatProtectionTranslationKeys.ProtectSystemScanStoppedForLowBatteryToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanStoppedForLowBatteryToastSubHeading));
        return Task.CompletedTask;
    }

    private void Show(SystemScanWarning warning, SystemScanWarningToastViewModel toast) =>
        _dispatcher.BeginInvoke(() => _notifier.Show(warning, toast).SafeIgnore(_logger));
}
