namespace RalsaFen.Controls.Notifications;

public interface INotificationsOverlayWindowHandler
{
    /// <summary>
    /// True once an overlay has been shown, even if later closed.
    /// </summary>
    bool IsOverlayWindowShown();

    void ShowOverlayWindow();
}
