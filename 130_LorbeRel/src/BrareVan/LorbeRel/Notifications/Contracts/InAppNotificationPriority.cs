/*
 * Two priority levels, stored as 0 for Medium and 100 for High.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts;

public enum InAppNotificationPriority
{
    Medium = 0,
    High = 100
}
