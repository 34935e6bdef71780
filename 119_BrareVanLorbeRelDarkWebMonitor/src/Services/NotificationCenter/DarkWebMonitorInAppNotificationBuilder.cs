/*
 * Builds the in-app notification for a leaked-email event from a notification center payload. The
 * call-to-action and URL come from the event attributes, and the title and body come from the user
 * notification. The icon follows the active theme. The result is marked non-dismissible and
 * trusted, gets the current UTC creation time, and is returned as an already completed task.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services.NotificationCenter
{
    internal class DarkWebMonitorInAppNotificationBuilder : IDarkWebMonitorInAppNotificationBuilder
    {
        /// <summary>
        /// Pack URIs to SVG icons in this assembly. The light icon is used only for the Light
        /// theme.
        /// </summary>
        private const string LightIconSource = "pack://application:,,,/BrareVan.LorbeRel.DarkWebMonitor;component/Views/Assets/LeakedResourceNotification_light.svg";
        private const string DarkIconSource = "pack://application:,,,/BrareVan.LorbeRel.DarkWebMonitor;component/Views/Assets/LeakedResourceNotification_dark.svg";

        private readonly IThemeManager _themeManager;

        public DarkWebMonitorInAppNotificationBuilder(IThemeManager themeManager)
        {
            _themeManager = themeManager;
        }

        public Task<InAppNotificationData> CreateLeakedEmailNotification(NotificationCenterPayload payload)
        {
            // attributes and userNotification are dereferenced below without null checks, so the
            // caller must pass a payload whose event attributes and user notification are present.
            // The processor validates the payload before building.
            var attributes = payload.Message?.Data?.Event?.Attributes;
            var userNotification = payload.Message?.UserNotification;
            var insight = InAppNotificationBuilder
                .New(NotificationOrigin.NotificationCenter)
                    .OfType(InAppNotificationType.Ucp)
                .WithWebUrlActions(attributes.Cta, attributes.Url)
                .WithTitle(userNotification.Title)
                .WithBody(userNotification.Body)
                .WithIcon(GetThemedIcon())
                .SvgImages();
            insight.AppNotification.Dismissible = false;
            insight.Created = DateTime.UtcNow;
            insight.Trusted = true;

            return Task.FromResult(insight);
        }

        private string GetThemedIcon()
        {
            // Any theme other than Light, not only a dark one, gets the dark icon.
            return _themeManager.GetActiveTheme() != RalsaFen.Controls.Theming.Theme.Light
                ? DarkIconSource
                : LightIconSource;
        }
    }
}
