/*
 * Turns leaked-email notification center payloads into in-app notifications, but only while the
 * monitor pillar is switched off in feature config. Process first refreshes the manager's state,
 * which may call the API if the cached state has expired. It drops the payload if the feature is
 * not effectively enabled or the payload is invalid. Otherwise it builds the notification, copies
 * the event type, expiry and message id from the payload, attaches analytics events, and adds the
 * result to the in-app notification service.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services.NotificationCenter
{
    internal class DarkWebMonitorInAppNotificationProcessor : INotificationProcessor
    {
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IDarkWebMonitorInAppNotificationBuilder _notificationBuilder;
        private readonly ILogger<DarkWebMonitorInAppNotificationProcessor> _logger;
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

        public DarkWebMonitorInAppNotificationProcessor(
            IInAppNotificationService inAppNotificationService,
            IDarkWebMonitorInAppNotificationBuilder notificationBuilder,
            ILogger<DarkWebMonitorInAppNotificationProcessor> logger,
            IDarkWebMonitorManager darkWebMonitorManager,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
        {
            _inAppNotificationService = inAppNotificationService;
            _notificationBuilder = notificationBuilder;
            _logger = logger;
            _darkWebMonitorManager = darkWebMonitorManager;
            _featureConfig = featureConfig;
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            // Config is read live, and while IsMonitorPillarEnabled is true this processor
            // declines every payload.
            return !_featureConfig.CurrentValue.IsMonitorPillarEnabled 
                && payload.IsOfType(InAppNotificationEventType.LeakedEmail);
        }

        public async Task Process(NotificationCenterPayload payload)
        {
            // The @ prefix logs the whole payload as a structured object.
            _logger.LogDebug("Processing payload: [{@payload}]", payload);
            // The enabled check runs first, so the state refresh happens even for payloads then
            // rejected as invalid.
            if (!await IsDarkWebMonitorEnabled()
                || payload.IsInvalidUcpDarkWebMonitorPayload())
            {
                return;
            }

            var inAppNotification = await CreateInAppNotification(payload);
            _inAppNotificationService.AddNotification(inAppNotification);
        }

        private async Task<InAppNotificationData> CreateInAppNotification(NotificationCenterPayload payload)
        {
            // The builder sets the base content, and each step below overwrites a field only when
            // the payload carries a value for it.
            var inAppNotification = await _notificationBuilder.CreateLeakedEmailNotification(payload);
            AddPayloadDataType(payload, inAppNotification);
            AddExpiry(payload, inAppNotification);
            AddMessageId(payload, inAppNotification);
            AddAnalytics(inAppNotification);
            return inAppNotification;
        }

        private async Task<bool> IsDarkWebMonitorEnabled()
        {
            // The refresh result is ignored and the decision reads CurrentState either way. A
            // still-fresh state makes this read the cached value without calling the API.
            await _darkWebMonitorManager.TryRefreshState();
            // A null enabled flag counts as disabled.
            return _darkWebMonitorManager.CurrentState.EffectiveIsEnabled == true;
        }

        private static void AddPayloadDataType(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
        {
            var eventType = payload.Message?.Data?.Event?.Type;
            if (eventType != null)
            {
                // Copied only when present, so a missing event type leaves whatever the builder
                // set.
                inAppNotification.InAppNotificationType = payload.Message.Data.Event.Type;
            }
        }

        private static void AddMessageId(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
        {
            if (payload.Message?.Data?.Metadata?.MessageId != null)
            {
                inAppNotification.MessageId = payload.Message.Data.Metadata.MessageId;
            }
        }

        private static void AddExpiry(NotificationCenterPayload payload, InAppNotificationData inAppNotification)
        {
            var expiry = payload.Message?.Data?.Event?.Attributes?.Expiry;
            if (expiry != null)
            {
                // Without an expiry in the payload, the notification keeps the builder's expiry.
                inAppNotification.AppNotification.Expiry = payload.Message.Data.Event.Attributes.Expiry;
            }
        }

        private static void AddAnalytics(InAppNotificationData inAppNotification)
        {
            // Fixed analytics names: one event fires when the notification is shown and one when
            // its button is used. The interaction event's third argument repeats the shown event's
            // name.
            inAppNotification.ShowAnalytics = new AnalyticsEvent(
                UIAnalyticItemType.Notification,
                "DWM_alert_inapp",
                string.Empty);
            
            inAppNotification.InteractionAnalytics = new AnalyticsEvent(
                UIAnalyticItemType.Button,
                "DWM_alert_review_and_resolve",
                "DWM_alert_inapp");
        }

    }
}
