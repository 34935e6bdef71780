/*
 * States an in-app notification can be in; the zero default is New, not Undefined.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationState
{
    New,
    Shown,
    NotificationActionExecuted,
    PopupActionExecuted,
    Undefined,
    Closed,
    Present,
    Active,
    Inactive,
    Delivered,
}
