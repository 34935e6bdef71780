/*
 * Kinds of action a notification can carry; Unknown is listed last, so the zero default is
 * OpenWebUrl.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationActionType
{
    OpenWebUrl,
    ApplicationAction,
    OpenWebUrlWithoutParams,
    Navigate,
    Command,
    DeepLink,
    Unknown,
}
