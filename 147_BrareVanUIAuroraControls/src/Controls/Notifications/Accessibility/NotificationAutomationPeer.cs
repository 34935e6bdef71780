/*
 * Gives UI Automation clients a fixed class name, a control type name and a readable name for
 * notification content controls. The control type can come from the surrounding NotificationArea.
 * Each override falls back step by step to a default string.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications.Accessibility;

public class NotificationAutomationPeer : FrameworkElementAutomationPeer
{
    private ContentControl? OwnerControl => Owner as ContentControl;

    public NotificationAutomationPeer(ContentControl owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return "NotificationContentControl";
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // Owners that are not a Notification, and any owner with a custom type name set, use the
        // custom name or fall back to the base control type.
        if (Owner is not Notification notification ||
            ExtendedAutomationProperties.GetCustomLocalizedTypeName(notification) is not null)
        {
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner,
                base.GetLocalizedControlTypeCore());
        }

        // For a plain Notification, the enclosing area's NotificationTypeName is used; with no
        // area found or a null name, the result is "notification".
        var notificationArea = notification.FindParent<NotificationArea>();
        return notificationArea?.NotificationTypeName ?? "notification";
    }

    protected override string GetNameCore()
    {
        if (OwnerControl == null)
        {
            return string.Empty;
        }

        // Sources are tried in order: explicit automation name, string content, TextBlock text,
        // the content's ToString, then "Notification" for null content. For example, content
        // "Saved" with no automation name yields "Saved".
        var name = AutomationProperties.GetName(OwnerControl);
        if (!string.IsNullOrEmpty(name))
        {
            return name;
        }

        if (OwnerControl.Content is string stringContent)
        {
            return stringContent;
        }

        if (OwnerControl.Content is TextBlock textBlockContent)
        {
            return textBlockContent.Text;
        }

        return OwnerControl.Content?.ToString() ?? "Notification";
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var childPeers = base.GetChildrenCore();

        // Callers get an empty list rather than null when base finds no children.
        childPeers ??= new(0);

        return childPeers;
    }
}
