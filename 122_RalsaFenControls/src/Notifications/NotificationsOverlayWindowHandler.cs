/*
 * Shows an overlay window covering the desktop work area and tracks it in a static field shared by
 * all handler instances until it closes.
 */
using RalsaFen.Controls.Styles.Window;
using System.Windows;

namespace RalsaFen.Controls.Notifications;

public class NotificationsOverlayWindowHandler : INotificationsOverlayWindowHandler
{
    private static NotificationsOverlayWindow? _window;

    public bool IsOverlayWindowShown()
    {
        return _window != null;
    }

    public void ShowOverlayWindow()
    {
        Rect workingArea = SystemParameters.WorkArea;

        _window = new NotificationsOverlayWindow()
        {
            Left = workingArea.Left,
            Top = workingArea.Top,
            Width = workingArea.Width,
            Height = workingArea.Height
        };

        NotificationsOverlayWindow window = _window;
        window.Closed += (_, _) =>
        {
            // Closing an older overlay after a newer one was shown must not clear the newer one.
            if (ReferenceEquals(_window, window))
            {
                _window = null;
            }
        };

        _window.Show();
    }
}
