/*
 * A push notification's title, body and array of actions.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public class PushNotification
{
    public string Title { get; set; }

    public string Body { get; set; }

    public PushNotificationAction[] Actions { get; set; }
}
