/*
 * Places in the interface that a click on an interactive notification can be reported from.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppInteractiveNotificationClickedSource
{
    Preview,
    List,
    Details,
    PushNotification,
    Element,
    MainButton,
    Panel,
}
