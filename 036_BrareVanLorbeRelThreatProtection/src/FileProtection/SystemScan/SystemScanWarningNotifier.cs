/*
 * Shows, replaces and closes system-scan warning toasts through the notification manager and
 * records analytics for them. Callers use Show to raise a warning and ActedOn when the user takes
 * its action, which logs the click and closes the toast.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Aurora.Controls.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal sealed class SystemScanWarningNotifier
{
    private readonly INotificationManager _notificationManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger _logger;

    public SystemScanWarningNotifier(
        INotificationManager notificationManager,
        IThreatProtectionAnalytics analytics,
        ILogger<SystemScanWarningNotifier> logger)
    {
        _notificationManager = notificationManager;
        _analytics = analytics;
        _logger = logger;
    }

    public async Task Show(SystemScanWarning warning, SystemScanWarningToastViewModel toast, Action? onClosed = null)
    {
        // Closing any toast with the same id first makes a repeated warning replace the earlier
        // one instead of stacking.
        await _notificationManager.CloseNotification(warning.ToastId);

        await _notificationManager.Show(
            new SystemScanWarningToastNotificationMessage(warning.ToastId)
            {
                Content = toast,
                OnClose = () =>
                {
                    onClosed?.Invoke();
                    _notificationManager.ShowNext().SafeIgnore(_logger);
                },
            });

        // The shown event is recorded under the warning's form reference after the toast has been
        // handed to the manager.
        _analytics.TabOrScreenShowed(warning.FormReference, warning.AnalyticsName);
    }

    public Task Close(SystemScanWarning warning)
    {
        return _notificationManager.CloseNotification(warning.ToastId);
    }

    public Task ActedOn(SystemScanWarning warning, string actionName)
    {
        _analytics.ButtonClicked(warning.AnalyticsName, actionName);
        return _notificationManager.CloseNotification(warning.ToastId);
    }
}
