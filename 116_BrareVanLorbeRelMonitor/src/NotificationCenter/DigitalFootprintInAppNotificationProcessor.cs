/*
 * Turns a digital-footprint notification-center payload into an in-app notification and hands it
 * to the in-app notification service. CanProcess checks the monitor feature flag and the payload
 * type. Process forces a monitor data refresh and drops the payload if monitoring is not
 * effectively enabled or the payload is invalid. Otherwise it builds the card through the builder,
 * sets its type, message id and expiry, and attaches show and click analytics derived from the
 * URL's utm_campaign. Failures while building or adding are logged, not thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <inheritdoc cref="INotificationProcessor"/>
[SuppressMessage("Style", "VSTHRD200:Use “Async” suffix for async methods", Justification = "Implements external interface method")]
internal class DigitalFootprintInAppNotificationProcessor : INotificationProcessor
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IDigitalFootprintInAppNotificationBuilder _notificationBuilder;
    private readonly ILogger<DigitalFootprintInAppNotificationProcessor> _logger;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorRefreshScheduler _refreshScheduler;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public DigitalFootprintInAppNotificationProcessor(
        IInAppNotificationService inAppNotificationService,
        IDigitalFootprintInAppNotificationBuilder notificationBuilder,
        ILogger<DigitalFootprintInAppNotificationProcessor> logger,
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

    /// <inheritdoc />
    public bool CanProcess(NotificationCenterPayload payload)
    {
        // The flag is read through CurrentValue on each call, so a configuration change applies to
        // the next payload.
        return _featureConfig.CurrentValue.IsMonitorPillarEnabled
            && payload.IsOfType(InAppNotificationEventType.DigitalFootprint);
    }

    /// <inheritdoc />
    public async Task Process(NotificationCenterPayload payload)
    {
        _logger.LogDebug("Processing payload: [{@payload}]", payload);

        // The refresh is awaited before validation, so every payload, even an invalid one,
        // triggers a refresh.
        var isEnabled = await IsMonitorEnabled();
        if (!isEnabled || payload.IsInvalidDigitalFootprintPayload())
        {
            _logger.LogWarning("Digital footprint in-app notification ignored: Monitor is disabled or payload is not valid.");
            return;
        }

        try
        {
            var inAppNotification = await _notificationBuilder.CreateNotification(payload);
            inAppNotification.InAppNotificationType = InAppNotificationEventType.DigitalFootprint;
            // A fresh GUID is used when the metadata carries no message id, so the stored
            // notification always has one.
            inAppNotification.MessageId = payload.Message?.Data?.Metadata?.MessageId ?? Guid.NewGuid().ToString();
            // A null anywhere in this chain throws and lands in the catch below, and the
            // notification is then not added.
            inAppNotification.AppNotification.Expiry = payload.Message.Data.Event.Attributes.Expiry;

            AddAnalytics(payload, inAppNotification);

            _inAppNotificationService.AddNotification(inAppNotification);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to show digital footprint in-app notification.");
        }
    }

    private async Task<bool> IsMonitorEnabled()
    {
        // Awaiting the refresh lets CurrentData reflect the latest fetch; a null
        // EffectiveIsEnabled counts as disabled.
        await _refreshScheduler.RefreshNow();

        return _monitorManager.CurrentData.EffectiveIsEnabled ?? false;
    }

    private static void AddAnalytics(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
    {
        var utmCampaign = Uri.TryCreate(payload.Message.Data.Event.Attributes.Url, UriKind.Absolute, out var urlUri)
            ? HttpUtility.ParseQueryString(urlUri.Query)["utm_campaign"]
            : null;

        var itemValue = payload.ParseDigitalFootprintInAppItemValue(utmCampaign);
        var interactionName = payload.ToDigitalFootprintAnalyticsClickName(utmCampaign);
        // The same item value feeds both events: as the value of the show event and as the third
        // argument of the click event.
        inAppNotification.ShowAnalytics = new AnalyticsEvent(UIAnalyticItemType.DigitalFootprintAlertNotification, itemValue, string.Empty, string.Empty);
        inAppNotification.InteractionAnalytics = new AnalyticsEvent(UIAnalyticItemType.DigitalFootprintNotificationClick, interactionName, itemValue, string.Empty);
    }
}
