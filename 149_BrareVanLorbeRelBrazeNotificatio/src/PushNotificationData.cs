/*
 * Push notification content where title and body are required; icon, image, action link, campaign
 * ID and buttons may be null.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Contracts;

public sealed record PushNotificationData(
    string Title,
    string Body,
    Uri? IconUrl,
    Uri? ImageUrl,
    Uri? ActionUrl,
    string? CampaignId,
    PushActionButtonData[]? ActionButtons);
