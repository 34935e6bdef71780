/*
 * Enumerates icon button states, with Closed first as the zero default.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

public enum IconButtonState
{
    Closed,
    Opened,
    NotificationsAvailable,
    Active,
    Normal
}
