/*
 * Code-behind for the notifications overlay window; its constructor just loads the window's XAML.
 */
using System.Windows;

namespace RalsaFen.Controls.Styles.Window
{
    /// <summary>
    /// Interaction logic for NotificationsOverlayWindow.xaml
    /// </summary>
    public partial class NotificationsOverlayWindow : System.Windows.Window
    {
        public NotificationsOverlayWindow()
        {
            InitializeComponent();
        }
    }
}
