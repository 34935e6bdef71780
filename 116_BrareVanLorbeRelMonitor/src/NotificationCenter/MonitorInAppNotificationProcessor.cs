/*
 * Turns Monitor alert payloads into in-app notifications. CanProcess only checks the feature flag
 * and the alert kind. Process refreshes Monitor data first and then reads whether Monitor is
 * enabled, and it stops there when Monitor is disabled or the payload is invalid. Otherwise the
 * builder creates the base notification, the Add steps overwrite the type, expiry and message id
 * from the payload and attach analytics, and the result is handed to the in-app notification
 * service.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

internal class MonitorInAppNotificationProcessor : INotificationProcessor
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IMonitorInAppNotificationBuilder _notificationBuilder;
    private readonly ILogger<MonitorInAppNotificationProcessor> _logger;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorRefreshScheduler _refreshScheduler;
    /// <summary>
    /// Read through CurrentValue on every call, so a change to the feature flag applies to the next
    /// payload without rebuilding this processor.
    /// </summary>
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public MonitorInAppNotificationProcessor(
        IInAppNotificationService inAppNotificationService,
        IMonitorInAppNotificationBuilder notificationBuilder,
        ILogger<MonitorInAppNotificationProcessor> logger,
        IMonitorManager monitorManager,
        IMonitorRefreshScheduler refreshScheduler,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig)
    {
        _inAppNotificationService = inAppNotificationService;
        _notificationBuilder = notificationBuilder;
        _logger = logger;
        _monitorManager = monitorManager;
        _refreshScheduler = refreshScheduler;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Check if the given payload is a Monitor alert.
    /// </summary>
    public bool CanProcess(NotificationCenterPayload payload)
    {
        // This check is synchronous and does no refresh; the live enabled check is left to
        // Process.
        return _featureConfig.CurrentValue.IsMonitorPillarEnabled && payload.IsMonitorAlert();
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        _logger.LogDebug("Processing payload: [{@payload}]", payload);

        // The refresh inside IsMonitorEnabled always runs first; the invalid-payload check runs
        // only when Monitor is enabled. Both exits return without logging.
        if (!await IsMonitorEnabled() || payload.IsInvalidMonitorAlertPayload())
        {
            return;
        }

        var inAppNotification = await CreateInAppNotification(payload);
        _inAppNotificationService.AddNotification(inAppNotification);
    }

    private async Task<InAppNotificationData> CreateInAppNotification(NotificationCenterPayload payload)
    {
        // The builder supplies the defaults; each Add step below replaces a field only when the
        // payload carries a non-null value, so missing data keeps the builder's value.
        var inAppNotification = await _notificationBuilder.CreateAlertNotification(payload);

        AddPayloadDataType(payload, inAppNotification);
        AddExpiry(payload, inAppNotification);
        AddMessageId(payload, inAppNotification);
        AddAnalytics(payload, inAppNotification);

        return inAppNotification;
    }

    /// <summary>
    /// Refreshes the Monitor data and checks whether it is enabled.
    /// Do not cache or rely on this value for long term.
    /// </summary>
    private async Task<bool> IsMonitorEnabled()
    {
        await _refreshScheduler.RefreshNow();
        // The refresh must finish before CurrentData is read so the flag is current; a null flag
        // counts as disabled.
        return _monitorManager.CurrentData.EffectiveIsEnabled.GetValueOrDefault();
    }

    private static void AddPayloadDataType(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        if (payload.Message?.Data?.Event?.Type is not null)
        {
            // A null at any level of the chain leaves the type set by the builder.
            inAppNotification.InAppNotificationType = payload.Message.Data.Event.Type;
        }
    }

    private static void AddMessageId(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        if (payload.Message?.Data?.Metadata?.MessageId is not null)
        {
            inAppNotification.MessageId = payload.Message.Data.Metadata.MessageId;
        }
    }

    private static void AddExpiry(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        if (payload.Message?.Data?.Event?.Attributes?.Expiry is not null)
        {
            // This writes into the nested AppNotification object, so the builder must return it
            // non-null.
            inAppNotification.AppNotification.Expiry = payload.Message.Data.Event.Attributes.Expiry;
        }
    }

    private static void AddAnalytics(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        // One severity value is computed and shared by both events, so the show and interaction
        // analytics always report the same level.
        var severity = payload.ToAlertAnalyticsValue();
        inAppNotification.ShowAnalytics = new AnalyticsEvent(UIAnalyticItemType.Tray, "monitor_alert_inapp", string.Empty, severity);
        // The interaction event names "monitor_alert_inapp" as its context, which ties a button
        // click back to the tray event above.
        inAppNotification.InteractionAnalytics = new AnalyticsEvent(UIAnalyticItemType.Button, "review_and_resolve", "monitor_alert_inapp", severity);
    }
}
