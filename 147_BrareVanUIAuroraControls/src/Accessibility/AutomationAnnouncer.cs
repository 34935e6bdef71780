using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace BrareVan.UI.Aurora.Controls.Accessibility;

/// <summary>
/// Announces dynamic content changes by raising a notification event on the element's
/// <see cref="AutomationPeer"/>, so screen readers narrate the change. If no peer is available, the
/// announcement is silently dropped.
/// </summary>
public static class AutomationAnnouncer
{
    public static void Announce(
        UIElement element,
        string text,
        AutomationNotificationKind kind = AutomationNotificationKind.ActionCompleted,
        AutomationNotificationProcessing processing = AutomationNotificationProcessing.MostRecent,
        string activityId = "")
    {
        // Blank text is skipped, as is the case where no automation client is listening, which
        // avoids creating peers for nothing.
        if (string.IsNullOrWhiteSpace(text) || !AutomationInteropProvider.ClientsAreListening)
        {
            return;
        }

        var peer = UIElementAutomationPeer.FromElement(element) ?? UIElementAutomationPeer.CreatePeerForElement(element);
        if (peer is null)
        {
            return;
        }

        peer.RaiseNotificationEvent(kind, processing, text, activityId);
    }
}
