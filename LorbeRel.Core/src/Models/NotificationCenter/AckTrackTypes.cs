/*
 * Five acknowledgement kinds tracked for a notification; Delivered is the zero default.
 */
namespace LorbeRel.Core.Models.NotificationCenter;

public enum AckTrackTypes
{
    Delivered,
    Clicked,
    Cleared,
    Disabled,
    Opened,
}
