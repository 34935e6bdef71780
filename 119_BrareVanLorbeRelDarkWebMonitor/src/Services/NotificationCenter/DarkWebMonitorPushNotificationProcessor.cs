/*
 * Presents Dark Web Monitor alert pushes as toasts. CanProcess gates on a feature flag and on the
 * event type. Process then refreshes the monitor manager's state, re-checks the payload type and
 * validity, and drops the push with a warning if any check fails. An accepted payload is changed
 * in place to carry a local icon, a trusted flag and a single action that points at the event URL.
 * It is then handed to the presenter with matching analytics events for activation and for actual
 * display.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services.NotificationCenter;

internal class DarkWebMonitorPushNotificationProcessor : INotificationProcessor
{
    /// <summary>
    /// Relative to the entry assembly directory; AdjustToastNotificationData combines the two to
    /// build the full icon path.
    /// </summary>
    private const string IconSource = @"Resources\dark_web-monitor_alert_toast.png";

    private readonly IPushNotificationPresenter _pushNotificationPresenter;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<DarkWebMonitorPushNotificationProcessor> _logger;

    public DarkWebMonitorPushNotificationProcessor(
        IPushNotificationPresenter pushNotificationPresenter,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IDarkWebMonitorManager darkWebMonitorManager,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<DarkWebMonitorPushNotificationProcessor> logger)
    {
        _pushNotificationPresenter = pushNotificationPresenter;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _darkWebMonitorManager = darkWebMonitorManager;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // Accepts a payload only while the monitor pillar feature is off. The flag is read from
        // CurrentValue on each call, so configuration changes apply without a restart.
        return !_featureConfig.CurrentValue.IsMonitorPillarEnabled
               && payload.IsOfType(InAppNotificationEventType.UcpPush8);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        // The enabled check is awaited before the other conditions, so the manager state is
        // refreshed even for payloads that then fail the type or validity test.
        if (!await IsDarkWebMonitorEnabled()
                || !payload.IsOfType(InAppNotificationEventType.UcpPush8)
                || payload.IsInvalidUcpDarkWebMonitorPayload())
        {
            _logger.LogWarning(
                "Push notification ignored: Dark Web Monitor is disabled or payload is not valid.");
            return;
        }

        await _pushNotificationPresenter.ProcessNotification(
            payload: AdjustToastNotificationData(payload),
            toastActivatedAnalyticsEvent: new NotificationAnalyticsEvent(
                ItemType.PushNotification,
                "DWM_alert_toast",
                string.Empty),
            actuallyPresentedAnalyticsEvent: new NotificationAnalyticsEvent(
                ItemType.PushActuallyPresented,
                "DWM_alert_toast",
                string.Empty));
    }

    private NotificationCenterPayload AdjustToastNotificationData(NotificationCenterPayload payload)
    {
        Attributes notificationData = payload.Message.Data.Event.Attributes;
        notificationData.Icon = Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), IconSource);
        notificationData.Trusted = true;
        // Replaces any existing actions with one action that carries the event's URL.
        payload.Message.UserNotification.Actions = [
            new global::LorbeRel.Core.Models.NotificationCenter.Contracts.Action()
            {
                Url = notificationData.Url,
            },
        ];
        // Returns the same instance it received, now changed in place.
        return payload;
    }

    private async Task<bool> IsDarkWebMonitorEnabled()
    {
        await _darkWebMonitorManager.TryRefreshState();
        // A null EffectiveIsEnabled counts as disabled, the same as false.
        return _darkWebMonitorManager.CurrentState.EffectiveIsEnabled == true;
    }
}
