/*
 * Shows a digital-footprint notification-center payload as a system toast with one call-to-action
 * button, then publishes DigitalFootprintNotificationReceived in-process. CanProcess checks the
 * feature flag and the payload type. Process forces a monitor refresh and validates the payload
 * before any toast is built. CreateToast packs the message id, target URL and analytics into
 * compressed button arguments and attaches matching analytics to the toast itself. Any exception
 * from building, showing or publishing is logged and swallowed, so the event is published only
 * after the show call returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Messages;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <inheritdoc cref="INotificationProcessor"/>
[SuppressMessage("Style", "VSTHRD200:Use “Async” suffix for async methods", Justification = "Implements external interface method")]
internal class DigitalFootprintPushNotificationProcessor : INotificationProcessor
{
    /// <summary>
    /// This is a relative path; CreateToast resolves it against the entry assembly directory to
    /// form the toast logo URI.
    /// </summary>
    private const string IconSource = "Resources\\Digitalfootprint.png";

    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly ILogger<DigitalFootprintPushNotificationProcessor> _logger;
    private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorRefreshScheduler _refreshScheduler;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public DigitalFootprintPushNotificationProcessor(
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        ILogger<DigitalFootprintPushNotificationProcessor> logger,
        IActionCenterNotificationManager actionCenterNotificationManager,
        IMonitorManager monitorManager,
        IMonitorRefreshScheduler refreshScheduler,
        IEventFacade eventFacade,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig)
    {
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _logger = logger;
        _actionCenterNotificationManager = actionCenterNotificationManager;
        _monitorManager = monitorManager;
        _refreshScheduler = refreshScheduler;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
    }

    /// <inheritdoc />
    public bool CanProcess(NotificationCenterPayload payload)
    {
        return _featureConfig.CurrentValue.IsMonitorPillarEnabled
            && payload.IsOfType(InAppNotificationEventType.DigitalFootprint);
    }

    /// <inheritdoc />
    public async Task Process(NotificationCenterPayload payload)
    {
        // The refresh runs first so that EffectiveIsEnabled reflects the latest fetch; a null
        // value counts as disabled in IsMonitorEnabled.
        var isEnabled = await IsMonitorEnabled();
        if (!isEnabled || payload.IsInvalidDigitalFootprintPayload())
        {
            _logger.LogWarning("Digital footprint push notification ignored: Monitor is disabled or payload is not valid.");
            return;
        }

        try
        {
            var toast = CreateToast(payload);
            await _actionCenterNotificationManager.ShowNotificationAsync(toast, PurposeTypes.DigitalFootprint);
            // Because publishing follows the show call, a failed show skips the event.
            await _eventFacade.Publish(new DigitalFootprintNotificationReceived());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to show digital footprint push notification.");
        }
    }

    private Notification CreateToast(NotificationCenterPayload payload)
    {
        var attributes = payload.Message.Data.Event.Attributes;
        var notification = payload.Message.UserNotification;

        // The Uri constructor throws for a relative or malformed URL. The exception ends in the
        // catch in Process, and no toast is shown.
        var uri = new Uri(attributes.Url);
        var utmCampaign = HttpUtility.ParseQueryString(uri.Query)["utm_campaign"];

        // This id is used both as the MessageId button argument and as the toast id. A new GUID is
        // used when the metadata has none.
        var eventId = payload.Message.Data.Metadata?.MessageId ?? Guid.NewGuid().ToString();
        // The filtered title serves only as the analytics label; the toast itself displays the
        // unfiltered title.
        var title = notification.Title.LeaveOnlyLetters();

        var actionItemValue = payload.ToAlertAnalyticsValue(utmCampaign);
        var actionName = payload.ToDigitalFootprintAnalyticsClickName(utmCampaign);
        var interactionAnalytics = new NotificationAnalyticsEvent(ItemType.DigitalFootprintNotificationClick, actionName, actionItemValue, string.Empty);
        var showAnalytics = new NotificationAnalyticsEvent(ItemType.DigitalFootprintAlertNotification, actionItemValue, string.Empty, string.Empty);

        // These arguments route the button to the notification-center handler. They carry the
        // message id, the absolute URL under the trusted-URL deeplink key, and analytics with a
        // "proceed_" value, which is null in the toast-level analytics.
        var args = new NotificationActionArgs(
            Consts.LorbeRelNotificationCenter,
            new Dictionary<string, string>
            {
                { "MessageId", eventId },
                { Consts.DeeplinkActionOpenTrustedUrl, uri.AbsoluteUri },
            },
            new NotificationAnalyticsData(title, "proceed_", NotificationOrigin.NotificationCenter)
            {
                ShowAnalytics = showAnalytics,
                InteractionAnalytics = interactionAnalytics,
            });

        // The whole argument object is compressed into the button's string payload.
        var btn = NotificationAction.Create(attributes.Cta, ObjectCompressor.CompressObject(args), true);
        var toast = new Notification(
            notification.Title,
            notification.Body,
            string.Empty,
            new NotificationAnalyticsData(title, null, NotificationOrigin.NotificationCenter)
            {
                ShowAnalytics = showAnalytics,
                InteractionAnalytics = interactionAnalytics,
            },
            new[] { btn },
            eventId,
            Consts.LorbeRelNotificationCenter)
        {
            // Combining the entry assembly directory with the relative icon path gives an absolute
            // path, which the Uri treats as a file URI.
            AppLogoOverrideImage = new Uri(Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), IconSource)),
        };

        return toast;
    }

    private async Task<bool> IsMonitorEnabled()
    {
        await _refreshScheduler.RefreshNow();

        return _monitorManager.CurrentData.EffectiveIsEnabled ?? false;
    }
}
