using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Window.PopupWindow;

/// <summary>The row of buttons at the foot of a popup window.</summary>
public class PopupWindowButtonsControl : StackPanel
{
    public PopupWindowButtonsControl() => Orientation = Orientation.Horizontal;
}
