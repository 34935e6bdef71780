/*
 * Sets whether a window is placed relative to its owner or to its parent window.
 */
namespace RalsaFen.Controls.Controls.Window;

public enum WindowPlacementParentMode
{
    Owner,
    ParentWindow
}
