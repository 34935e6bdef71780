/*
 * Names four origins that a notification can be tagged with; App is the zero default.
 */
namespace LorbeRel.Core.Common;

public enum NotificationOrigin
{
    App,

    NotificationCenter,

    Braze,

    Foreground
}
