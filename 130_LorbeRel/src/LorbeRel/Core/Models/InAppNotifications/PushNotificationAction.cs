/*
 * One push notification action: a display name, a URL and a slug.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public class PushNotificationAction
{
    public string Name { get; set; }

    public string Url { get; set; }

    public string Slug { get; set; }
}
