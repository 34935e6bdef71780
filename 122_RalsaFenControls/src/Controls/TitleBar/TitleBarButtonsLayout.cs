/*
 * Sets of title-bar buttons, ranging from the full close, maximize, restore and minimize set down
 * to no buttons.
 */
namespace RalsaFen.Controls.Controls.TitleBar;

public enum TitleBarButtonsLayout
{
    CloseMaximizeRestoreMinimize,

    CloseMinimize,

    Close,

    None
}
