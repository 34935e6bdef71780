/*
 * Slide-up message with a required image and click URL, plus async impression and click callbacks.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Contracts;

public sealed record SlideUpNotificationData(
    string NotificationText,
    Uri ImageUrl,
    string ImageAltText,
    Uri ClickUrl,
    Func<Task> OnImpression,
    Func<Task> OnClick);
