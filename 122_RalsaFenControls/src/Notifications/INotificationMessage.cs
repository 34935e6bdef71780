/*
 * Data for one notification: id, content, and the name of the target area. It also holds optional
 * expiration and grace period spans, and callbacks for click, close, shown and close-button click.
 */
namespace RalsaFen.Controls.Notifications;

using System;

public interface INotificationMessage
{
    string Id { get; set; }

    object Content { get; set; }

    string AreaName { get; set; }

    TimeSpan? ExpirationTime { get; set; }

    TimeSpan? GracePeriod { get; set; }

    Action OnClick { get; set; }

    Action OnClose { get; set; }

    Action OnShown { get; set; }

    Action OnCloseClick { get; set; }
}
