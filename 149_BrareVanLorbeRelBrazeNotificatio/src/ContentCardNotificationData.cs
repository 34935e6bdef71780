/*
 * Holds one content card's display text, optional link and image, viewed and pinned flags, and
 * async impression and click callbacks.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Contracts;

public sealed record ContentCardNotificationData(
    string Id,
    string Title,
    string Description,
    string LinkText,
    Uri? Link,
    Uri? Image,
    bool Viewed,
    bool Pinned,
    DateTimeOffset CreatedAt,
    string CardType,
    Func<Task> OnImpression,
    Func<Task> OnClick);
