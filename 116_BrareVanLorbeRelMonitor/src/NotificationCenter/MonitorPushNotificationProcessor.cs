/*
 * Shows Monitor alerts as toast notifications. CanProcess gates on the feature flag and the alert
 * kind. Process refreshes Monitor data, rejects the payload with a warning if Monitor is disabled,
 * it is not an alert or it is invalid, and then works out a severity. It changes the payload in
 * place, setting the icon path, the Trusted flag and a single action, and passes it to the
 * presenter with separate analytics events for the toast body and its button.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.IO;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

internal class MonitorPushNotificationProcessor : INotificationProcessor
{
    /// <summary>
    /// This is relative; it is joined to the entry assembly directory at runtime.
    /// </summary>
    private const string IconSource = "Resources\\monitor_alert_toast.png";

    private readonly IPushNotificationPresenter _pushNotificationPresenter;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorRefreshScheduler _refreshScheduler;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly ILogger<MonitorPushNotificationProcessor> _logger;

    public MonitorPushNotificationProcessor(
        IPushNotificationPresenter pushNotificationPresenter,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IMonitorManager monitorManager,
        IMonitorRefreshScheduler refreshScheduler,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        ILogger<MonitorPushNotificationProcessor> logger)
    {
        _pushNotificationPresenter = pushNotificationPresenter;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _monitorManager = monitorManager;
        _refreshScheduler = refreshScheduler;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        return _featureConfig.CurrentValue.IsMonitorPillarEnabled && payload.IsMonitorAlert();
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        // The alert kind is checked again here, beyond CanProcess. One warning covers all three
        // reasons to reject.
        if (!await IsMonitorEnabled() || !payload.IsMonitorAlert() || payload.IsInvalidMonitorAlertPayload())
        {
            _logger.LogWarning("Push notification ignored: Monitor is disabled or payload is not valid");
            return;
        }

        var severity = payload.ToAlertAnalyticsValue();

        await _pushNotificationPresenter.ProcessNotification(
            payload: AdjustToastNotificationData(payload),
            defaultActionEventData: new NotificationAnalyticsEvent(
                ItemType.Tray, "monitor_alert_push", string.Empty, severity),
            actionButtonEventData: new NotificationAnalyticsEvent(
                ItemType.Button, "review_and_resolve", "monitor_alert_push", severity));
    }

    private NotificationCenterPayload AdjustToastNotificationData(NotificationCenterPayload payload)
    {
        // This runs only after Process has passed the validity check; the chain below is
        // dereferenced without null checks.
        var toastNotificationAttributes = payload.Message.Data.Event.Attributes;

        // The caller's payload object is changed in place and the same instance is returned.
        toastNotificationAttributes.Icon = Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), IconSource);
        toastNotificationAttributes.Trusted = true;
        // Any actions already on the payload are replaced by one action built from the Cta and Url
        // attributes.
        payload.Message.UserNotification.Actions = [new() { Name = toastNotificationAttributes.Cta, Url = toastNotificationAttributes.Url }];

        return payload;
    }

    /// <summary>
    /// Refreshes the Monitor data and checks whether it is enabled.
    /// Do not cache or rely on this value for long term.
    /// </summary>
    private async Task<bool> IsMonitorEnabled()
    {
        await _refreshScheduler.RefreshNow();
        // A null enabled value counts as disabled, so the toast is skipped.
        return _monitorManager.CurrentData.EffectiveIsEnabled.GetValueOrDefault();
    }
}
