/*
 * Watches the service and scan states. When the threat-protection service goes down while a scan
 * was running, it shows a stopped-unexpectedly warning toast and an action-center notification.
 * The constructor subscribes to the registry and reads the current state once, so a scan already
 * running at start is known. Each state event re-evaluates the scan state, and any notice is
 * queued on the dispatcher. Disposing ends the subscription and any further notice.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using LorbeRel.Core.Interfaces.ToastNotifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal sealed class SystemScanStoppedUnexpectedlyNotifier : IDisposable
{
    private readonly IStateRegistry _stateRegistry;
    private readonly ITpReadiness _tpReadiness;
    private readonly IDispatcher _dispatcher;
    private readonly SystemScanWarningNotifier _warningNotifier;
    private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
    private readonly ILogger<SystemScanStoppedUnexpectedlyNotifier> _logger;
    private readonly IDisposable _statesEventsBag;
    /// <summary>
    /// Serializes the read, update and reset of _isScanRunning across state event calls.
    /// </summary>
    private readonly object _lock = new();

    private bool _isScanRunning;
    private volatile bool _disposed;

    public SystemScanStoppedUnexpectedlyNotifier(
        IStateRegistry stateRegistry,
        ITpReadiness tpReadiness,
        IDispatcher dispatcher,
        SystemScanWarningNotifier warningNotifier,
        IActionCenterNotificationManager actionCenterNotificationManager,
        ILogger<SystemScanStoppedUnexpectedlyNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _tpReadiness = tpReadiness;
        _dispatcher = dispatcher;
        _warningNotifier = warningNotifier;
        _actionCenterNotificationManager = actionCenterNotificationManager;
        _logger = logger;

        _statesEventsBag = stateRegistry.AutoSubscribe(this);
        Update();
    }

    public void Dispose()
    {
        // Set before unsubscribing, so an event that reaches Update after this line returns
        // without notifying.
        _disposed = true;
        _statesEventsBag.Dispose();
    }

    [StateEvent("tp.FileProtection.SystemScan", "tp.lifetime")]
    private Task OnServiceStateChanged(string key)
    {
        Update();
        return Task.CompletedTask;
    }

    private void Update()
    {
        if (_disposed || !HasScanStoppedUnexpectedly())
        {
            return;
        }

        _logger.LogWarning(
            "The TP service went away while a system scan was running");

        _dispatcher.BeginInvoke(() => Notify().SafeIgnore(_logger));
    }

    private bool HasScanStoppedUnexpectedly()
    {
        lock (_lock)
        {
            // While the service is up, the flag follows the latest scan state. A state that fails
            // to parse leaves the previous value.
            if (_tpReadiness.IsReady(ReadinessPolicy.ServiceUp))
            {
                if (SystemScanStatus.TryParse(_stateRegistry.Get("tp.FileProtection.SystemScan"), out var scanStatus))
                {
                    _isScanRunning = scanStatus.State == SystemScanState.Scanning;
                }

                return false;
            }

            // Reading and clearing the flag together means one outage gives one notice: a second
            // event while the service is still down finds false. A stop that the lifetime state
            // reports as Stopped gives no notice.
            var hadScanRunning = _isScanRunning;
            _isScanRunning = false;

            return hadScanRunning && !HasServiceStoppedOnItsOwnTerms();
        }
    }

    private bool HasServiceStoppedOnItsOwnTerms()
    {
        var lifetime = _stateRegistry.Get("tp.lifetime");

        return lifetime == "Stopped";
    }

    private async Task Notify()
    {
        var toast = SystemScanWarningToastViewModel.StoppedUnexpectedly();

        // The in-app toast and the push are shown at the same time. If either fails, the exception
        // reaches SafeIgnore in Update with the logger.
        await Task.WhenAll(_warningNotifier.Show(SystemScanWarning.StoppedUnexpectedly, toast: toast), ShowPush(toast));
    }

    /// <summary>
    /// The toast's heading and subheading become the push title and content, and a fresh GUID is
    /// the message id, so each notice is a separate push.
    /// </summary>
    private Task ShowPush(SystemScanWarningToastViewModel toast) =>
        _actionCenterNotificationManager.ShowNotificationAsync(new Notification
        {
            Title = toast.Heading,
            Content = toast.SubHeading,
            MessageId = Guid.NewGuid().ToString(),
            DefaultActionArguments = string.Empty,
        }, 0);
}
