using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.Services.InAppNotifications;

/// <summary>
/// Fluent builder of an in-app notification; SvgImages ends the chain and returns the data.
/// </summary>
public class InAppNotificationBuilder
{
    private readonly InAppNotificationData _data;

    private InAppNotificationBuilder(NotificationOrigin origin)
    {
        _data = new InAppNotificationData
        {
            Id = Guid.NewGuid(),
            Origin = origin,
            AppNotification = new AppNotification { Actions = new List<InAppNotificationAction>(), CloseActions = new List<InAppNotificationAction>() },
        };
    }

    public static InAppNotificationBuilder New(NotificationOrigin origin) => new(origin);

    public InAppNotificationBuilder OfType(InAppNotificationType type)
    {
        _data.Type = type;
        return this;
    }

    /// <summary>
    /// Adds an action that opens <paramref name="url"/> in the browser, labelled <paramref name="cta"/>.
    /// </summary>
    public InAppNotificationBuilder WithWebUrlActions(string cta, string url)
    {
        _data.AppNotification!.Actions.Add(new InAppNotificationAction(cta, cta, string.Empty, url));
        return this;
    }

    public InAppNotificationBuilder WithTitle(string title)
    {
        _data.AppNotification!.Title = title;
        return this;
    }

    public InAppNotificationBuilder WithBody(string body)
    {
        _data.AppNotification!.Body = body;
        return this;
    }

    public InAppNotificationBuilder WithIcon(string icon)
    {
        _data.AppNotification!.Icon = icon;
        return this;
    }

    public InAppNotificationData SvgImages()
    {
        _data.AppNotification!.IsImageSvg = true;
        return _data;
    }
}
