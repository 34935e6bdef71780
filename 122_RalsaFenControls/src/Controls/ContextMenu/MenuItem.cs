namespace RalsaFen.Controls.Controls.ContextMenu
{
    using System.Windows;

    /// <summary>
    /// Represents an item in a context menu, which can be a command, a submenu, or a separator.
    /// </summary>
    public sealed class MenuItem : System.Windows.Controls.MenuItem
    {

        static MenuItem()
        {
            // Replaces the default WPF menu item style with this library's theme style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MenuItem),
                new FrameworkPropertyMetadata(typeof(MenuItem)));
        }
    }
}
