using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.UI.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;
using BrareVan.UI.Aurora.Controls.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

/// <summary>
/// Shows the "protection paused" toast with the live time left; the toast's view model detaches
/// from the timer when the toast closes.
/// </summary>
internal sealed class ProPausedToastNotifier(INotificationManager notificationManager, IProPauseTimer timer) : IProPausedToastNotifier
{
    public async Task Show()
    {
        await notificationManager.CloseNotification(ProPausedToastNotificationMessage.MessageId);
        var content = new ProPausedToastViewModel(timer);
        await notificationManager.Show(new ProPausedToastNotificationMessage
        {
            Content = content,
            OnClose = content.Dispose,
        });
    }

    public Task Close() => notificationManager.CloseNotification(ProPausedToastNotificationMessage.MessageId);
}
