namespace RalsaFen.Controls.Notifications;

public interface INotificationsOverlayWindowHandler
{
    /// <summary>
    /// True while the last overlay shown is open; false again once it is closed.
    /// </summary>
    bool IsOverlayWindowShown();

    void ShowOverlayWindow();
}
