/*
 * Footer arrangements for a popup window: buttons alone, buttons with a checkbox, hyperlink text
 * above or below, custom content, or no footer.
 */
namespace RalsaFen.Controls.Controls.Window.PopupWindow;

public enum PopupWindowFooterLayoutType
{
    ButtonsOnly,
    ButtonsWithCheckbox,
    ButtonsWithHyperLinkTextTop,
    ButtonsWithHyperLinkTextBottom,
    ButtonsWithCustomContent,
    None
}
