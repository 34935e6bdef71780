/*
 * Localization keys for the unknown-element text and the close-button alt text.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Common;

internal enum BrazeNotificationsTranslationKeys
{
    UnknownElementText,
    NotificationCloseButtonAltText
}
