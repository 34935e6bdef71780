using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Core.Models.Braze;

/// <summary>
/// A Braze content card as an in-app notification, with the callbacks that report its impression and click.
/// </summary>
public class BrazeInAppNotificationData : InAppNotificationData
{
    public Uri? ImageUrl { get; set; }

    public BrazeCardType BrazeCardType { get; set; }

    public bool Viewed { get; set; }

    public bool ImpressionSent { get; set; }

    public Func<Task>? OnImpression { get; set; }

    public Func<Task>? OnClick { get; set; }
}
