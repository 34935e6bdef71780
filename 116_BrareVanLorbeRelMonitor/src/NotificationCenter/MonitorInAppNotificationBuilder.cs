/*
 * Builds the in-app notification card for monitor alerts from a notification-center payload and
 * picks the leaked-resource icon that matches the active theme. Title, body and call-to-action
 * come from the payload. The card is non-dismissible, trusted, stamped with the current UTC time,
 * and returned as an already completed task.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using RalsaFen.Controls.Theming;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <inheritdoc cref="IMonitorInAppNotificationBuilder"/>
internal class MonitorInAppNotificationBuilder : IMonitorInAppNotificationBuilder
{
    private const string LightIconSource = "pack://application:,,,/BrareVan.LorbeRel.Monitor;component/Views/Assets/LeakedResourceNotification_light.svg";
    private const string DarkIconSource = "pack://application:,,,/BrareVan.LorbeRel.Monitor;component/Views/Assets/LeakedResourceNotification_dark.svg";

    private readonly IThemeManager _themeManager;

    public MonitorInAppNotificationBuilder(IThemeManager themeManager)
    {
        _themeManager = themeManager;
    }

    /// <inheritdoc />
    public Task<InAppNotificationData> CreateAlertNotification(NotificationCenterPayload payload)
    {
        // The event attributes give the button text and URL, and the user notification gives the
        // title and body.
        var attributes = payload.Message?.Data?.Event?.Attributes;
        var userNotification = payload.Message?.UserNotification;

        var notification = InAppNotificationBuilder
            .New(NotificationOrigin.NotificationCenter)
            .OfType(InAppNotificationType.Cosmetic)
            .WithWebUrlActions(attributes.Cta, attributes.Url)
            .WithTitle(userNotification.Title)
            .WithBody(userNotification.Body)
            .WithIcon(GetThemedIcon())
            .SvgImages();

        // These flags are set after the builder chain finishes, so they are applied to the
        // returned card.
        notification.AppNotification.Dismissible = false;
        notification.Created = DateTime.UtcNow;
        notification.Trusted = true;

        return Task.FromResult(notification);
    }

    /// <summary>
    /// The theme is read each time a card is built. Only Theme.Light gets the light asset; every
    /// other theme value gets the dark icon.
    /// </summary>
    private string GetThemedIcon()
    {
        return _themeManager.GetActiveTheme() switch
        {
            Theme.Light => LightIconSource,
            _ => DarkIconSource,
        };
    }
}
